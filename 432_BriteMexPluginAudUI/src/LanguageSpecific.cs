/*
 * Holds one language's audiogram overlays: a speech curve, three symbol-point collections and a
 * severity overlay, plus default sound paths and a text to read aloud. Each collection is a
 * CollectionBase whose typed Add, Remove and indexer wrap the inner list, and each also answers a
 * read-only interface (IToneAudiogramCurve or ISymbolPoints) that LanguageSpecific exposes through
 * explicit members. Point carries a frequency and a level for XML serialization, and SymbolPoint
 * adds a symbol definition string. The useDefault flag flows from LanguageSpecific into the
 * collection constructors. Of the shown collections, only SpeechBanana fills default points from
 * it, while SpeechLetters, Pictures and AccumulatedAmbientNoiseIndicator start empty either way.
 */
using System.Xml.Serialization;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Settings holder whose get-only collection members are created once in Construct and then
    /// filled in place, either from defaults or by whoever adds points to them.
    /// </summary>
    public class LanguageSpecific :ILanguageSpecificSettings
    {
        private SpeechBanana speechBanana;
        private SpeechLetters speechLetters;
        private AccumulatedAmbientNoiseIndicator accumulatedAmbientNoiseIndicator;
        private Pictures pictures;
        private SeverityOverlay severityOverlay;
        private string defaultSoundPath;

        private string defaultSoundHearingLoss;
        private string defaultSoundHearingInstrument;
        private string defaultSoundSoundSpeechMapping;

        private string defaultTextToReadOutLoud;
        
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; this one builds the same members
        /// as LanguageSpecific(false), so the speech curve starts empty.
        /// </summary>
        public LanguageSpecific() 
        {  
            Construct(false);    
        }
            
        public LanguageSpecific(bool useDefault)  
        {
            Construct(useDefault); 
        }

        /// <summary>
        /// Both constructors route here so every collection exists before any getter runs. The
        /// properties have no setters, so these instances are the ones callers and XmlSerializer
        /// add to for the object's lifetime. The noise indicator ignores useDefault and starts
        /// empty.
        /// </summary>
        private void Construct(bool useDefault)
        {
            speechBanana = new SpeechBanana(useDefault);
            speechLetters = new SpeechLetters(useDefault);
            pictures = new Pictures(useDefault);
            severityOverlay = new SeverityOverlay(useDefault);
        	accumulatedAmbientNoiseIndicator = new AccumulatedAmbientNoiseIndicator();
        }

        public SpeechBanana SpeechBanana { get { return speechBanana; } }
        public SpeechLetters SpeechLetters { get { return speechLetters; } }
        public AccumulatedAmbientNoiseIndicator AccumulatedAmbientNoiseIndicator { get { return accumulatedAmbientNoiseIndicator; } }
        public Pictures Pictures { get { return pictures; } }
        /// <summary>
        /// Left out of XML, so the overlay keeps whatever its own constructor built from
        /// useDefault.
        /// </summary>
        [XmlIgnore]
        public SeverityOverlay SeverityOverlay { get { return severityOverlay; } }

        /// <summary>
        /// The default sound settings are plain strings with no validation and stay null until
        /// assigned.
        /// </summary>
        public string DefaultSoundPath
        {
            get { return defaultSoundPath; }
            set { defaultSoundPath = value; }
        }
        public string DefaultSoundHearingLoss
        {
            get { return defaultSoundHearingLoss; }
            set { defaultSoundHearingLoss = value; }
        }
        public string DefaultSoundHearingInstrument
        {
            get { return defaultSoundHearingInstrument; }
            set { defaultSoundHearingInstrument = value; }
        }
        public string DefaultSoundSpeechMapping
        {
            get { return defaultSoundSoundSpeechMapping; }
            set { defaultSoundSoundSpeechMapping = value; }
        }

        public string DefaultTextToReadOutLoud
        {
            get { return defaultTextToReadOutLoud; }
            set { defaultTextToReadOutLoud = value; }
        }

        #region ILanguageSpecificSettings Members
        /// <summary>
        /// These explicit members hand out the same instances as the public properties, typed as
        /// the read-only interfaces.
        /// </summary>
        ISymbolPoints ILanguageSpecificSettings.Pictures
        {
            get { return Pictures; }
        }

        ISymbolPoints ILanguageSpecificSettings.AccumulatedAmbientNoiseIndicator
        {
            get { return AccumulatedAmbientNoiseIndicator; }
        }

        ISeverityBands ILanguageSpecificSettings.SeverityOverlay
        {
            get { return SeverityOverlay; }
        }

        IToneAudiogramCurve ILanguageSpecificSettings.SpeechBanana
        {
            get { return SpeechBanana; }
        }

        ISymbolPoints ILanguageSpecificSettings.SpeechLetters
        {
            get { return SpeechLetters; }
        }

        #endregion
    }


	/// <summary>
	/// Summary description for BaseCurve. 
	/// </summary>
	/// 
	public abstract class BaseCurve : System.Collections.CollectionBase, IToneAudiogramCurve
	{


		/// <summary>
		/// Scans in list order and stops at the first visible VsmTonePoint; an empty list, or one
		/// holding only other types, gives false.
		/// </summary>
		bool IToneAudiogramCurve.AnyVisiblePoints
		{
			get
			{
				// Entries that are not a VsmTonePoint are skipped.
				foreach (object o in this.List)
				{
					VsmTonePoint tonePoint = o as VsmTonePoint;
					if (tonePoint != null && tonePoint.Visible)
					{
						return true;
					}
				}
                return false;
			}
		}

	    /// <summary>
	    /// Typed wrappers over the inner IList; the casts in the indexers below assume every entry
	    /// is a Point.
	    /// </summary>
	    public void Add(Point point)
		{
			this.List.Add(point);
		}

		public void Remove(Point point)
		{
			this.List.Remove(point);
		}

		/// <summary>
		/// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the inner list.
		/// </summary>
		public Point this[int index]
		{
			get
			{
				return (Point) this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		/// <summary>
		/// Interface view of the same entries; the cast succeeds for Point and its subclasses
		/// because Point implements IVsmTonePoint.
		/// </summary>
		IVsmTonePoint IToneAudiogramCurve.this[int index]
		{
			get 
			{
				return (IVsmTonePoint) this.List[index]; 	
			}
		}

		/// <summary>
		/// Lookup by frequency is not offered: callers going through IToneAudiogramCurve get
		/// NotSupportedException and can only reach points by index.
		/// </summary>
		IVsmTonePoint IToneAudiogramCurve.GetTonePoint(int frequency)
		{
			throw new System.NotSupportedException();
		}
	}




	public class SpeechBanana : BaseCurve
	{
        public SpeechBanana(bool useDefault)
		{
			Construct(useDefault);
		}
		
		/// <summary>
		/// Default constructor. Empty.
		/// </summary>
		public SpeechBanana()
		{
			Construct(false);
		}

		/// <summary>
		/// With useDefault the curve gets eight points: 250, 500, 4000 and 6000 Hz at levels 100,
		/// 200, 175 and 100, then 6000, 4000, 500 and 250 Hz at 400, 475, 500 and 400. The list
		/// thus runs out along the lower levels and returns along the higher ones, ending at the
		/// start frequency. Without useDefault the list stays empty.
		/// </summary>
		private void Construct(bool useDefault)
		{
			if (useDefault)
			{
				this.List.Add(new Point(250,100));
				this.List.Add(new Point(500,200));
				this.List.Add(new Point(4000,175));
                this.List.Add(new Point(6000, 100));
                this.List.Add(new Point(6000, 400));
                this.List.Add(new Point(4000, 475));
				this.List.Add(new Point(500,500));
				this.List.Add(new Point(250,400));
			}
		}
	}


	/// <summary>
	/// Element for phoneme carrier phrase curve. . 
	/// </summary>
	public class SpeechLetters : System.Collections.CollectionBase, ISymbolPoints
	{		
		/// <summary>
		/// Default constructor. Empty.
		/// </summary>
		public SpeechLetters()
		{
			Construct(false);
		}

		/// <summary>
		/// Contructor. 
		/// </summary>
		/// <param name="useDefault">Not used; no points are created, but you can add one or more points yourself. </param>
		public SpeechLetters(bool useDefault)
		{
			Construct(false);
		}
		
		/// <summary>
		/// Each default step multiplies the frequency by about 1.414, half an octave (125 to 177,
		/// 1000 to 1414, 2000 to 2828), and raises the level by 25, from 100 up to 325.
		/// </summary>
		private void Construct(bool useDefault)
		{
            if (useDefault)
            {
                this.List.Add(new SymbolPoint(125, 100, "S"));
                this.List.Add(new SymbolPoint(177, 125, "A"));
                this.List.Add(new SymbolPoint(250, 150, "S"));
                this.List.Add(new SymbolPoint(354, 175, "M"));
                this.List.Add(new SymbolPoint(500, 200, "P"));
                this.List.Add(new SymbolPoint(707, 225, "A"));
                this.List.Add(new SymbolPoint(1000, 250, "L"));
                this.List.Add(new SymbolPoint(1414, 275, "E"));
                this.List.Add(new SymbolPoint(2000, 300, "X"));
                this.List.Add(new SymbolPoint(2828, 325, "Y"));
            }
		}

	    /// <summary>
	    /// Returns null instead of throwing when index is Count or more; a negative index still
	    /// reaches the inner list and throws.
	    /// </summary>
	    [XmlIgnore]
		ISymbolPoint ISymbolPoints.this[int index]
		{
			get 
			{
                if (index < List.Count)
                {
                    return (ISymbolPoint)this.List[index];
                }
			    return null;
			}
		}

		public void Add(SymbolPoint symbolPoint)
		{
			this.List.Add(symbolPoint);
		}
		
		public void Remove(SymbolPoint symbolPoint)
		{
			this.List.Remove(symbolPoint);
		}

		/// <summary>
		/// Unlike the interface indexer, this one throws for any index outside the list.
		/// </summary>
		public SymbolPoint this[int index]
		{
			get
			{
				return (SymbolPoint) this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}
	}

	public class Pictures : System.Collections.CollectionBase, ISymbolPoints
	{		
		/// <summary>
		/// Default constructor. Empty.
		/// </summary>
		public Pictures()
		{
		}

		/// <summary>
		/// Contructor. 
		/// </summary>
		/// <param name="useDefault">Not used; no points are created, but you can add one or more points yourself. </param>
		public Pictures(bool useDefault)
		{
		}

        /// <summary>
        /// Same rule as SpeechLetters: past the end gives null, a negative index throws.
        /// </summary>
        ISymbolPoint ISymbolPoints.this[int index]
        {
            get
            {
                if (index < List.Count)
                {
                    return (ISymbolPoint)this.List[index];
                }
                return null;
            }
        }

		public void Add(SymbolPoint symbolPoint)
		{
			this.List.Add(symbolPoint);
		}
		
		public void Remove(SymbolPoint symbolPoint)
		{
			this.List.Remove(symbolPoint);
		}

		public SymbolPoint this[int index]
		{
			get
			{
				return (SymbolPoint) this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}
	}

	/// <summary>
	/// LanguageSpecific builds this through the parameterless constructor, so there it starts empty
	/// and gains points only through Add or the indexer.
	/// </summary>
	public class AccumulatedAmbientNoiseIndicator : System.Collections.CollectionBase, ISymbolPoints
	{		
		/// <summary>
		/// Default constructor. Empty.
		/// </summary>
		public AccumulatedAmbientNoiseIndicator()
		{
		}

		/// <summary>
		/// Contructor. 
		/// </summary>
		/// <param name="useDefault">Not used; no points are created, but you can add one or more points yourself. </param>
		public AccumulatedAmbientNoiseIndicator(bool useDefault)
		{
		}

		ISymbolPoint ISymbolPoints.this[int index]
		{
			get 
			{
                if (index < List.Count)
                {
                    return (ISymbolPoint)this.List[index];
                }
			    return null;
			}
		}

		public void Add(SymbolPoint symbolPoint)
		{
			this.List.Add(symbolPoint);
		}
		
		public void Remove(SymbolPoint symbolPoint)
		{
			this.List.Remove(symbolPoint);
		}

		public SymbolPoint this[int index]
		{
			get
			{
				return (SymbolPoint) this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}
	}



	/// <summary>
	/// One point in the curve.
	/// </summary> 
	[XmlType(Namespace="BriteMex.Plugin.Vsm.Data.Configuration")]
	public class Point :IVsmTonePoint
	{
		/// <summary>
		/// Points built with the parameterless constructor keep int.MinValue here until Frequency
		/// and Level are assigned, for example by XmlSerializer reading the elements.
		/// </summary>
		private int frequency = int.MinValue;
		private int level = int.MinValue;

		/// <summary>
		/// Constructor.
		/// </summary>
		public Point()
		{
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="frequency">Frequency in Hz.</param>
		/// <param name="level">Level in dBHL.</param>
		public Point(int frequency, int level)
		{
			this.frequency = frequency;
			this.level = level;
		}

		/// <summary>
		/// Frequency in Hz.
		/// </summary>
		[XmlElement(Namespace = "")]
		public int Frequency
		{
			// Written as an element with an empty namespace, while the Point type itself carries
			// the configuration namespace from XmlType.
			get { return frequency; }
			set	{ frequency = value; }
		}

		/// <summary>
		/// Level in dBHL.
		/// </summary>
		[XmlElement(Namespace = "")]
		public int Level
		{
			get { return level; }
			set	{ level = value; }
		}


        /// <summary>
        /// Deletable and Visible always read false and drop any assigned value; XmlIgnore keeps
        /// both out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool Deletable { get { return false; } set{} }

		/// <summary>
		/// Visible
		/// </summary>
        [XmlIgnore]
		public bool Visible { get {return false;} set {} }
	}

	/// <summary>
	/// One point in the curve.
	/// </summary> 
	public class SymbolPoint : Point, ISymbolPoint
	{
        /// <summary>
        /// Null after the parameterless constructor until SymbolDefinition is set.
        /// </summary>
        private string symbolDefinition;
    
        /// <summary>
		/// Constructor.
		/// </summary>
		public SymbolPoint() : base()
		{
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="frequency">Frequency in Hz.</param>
		/// <param name="level">Level in dBHL.</param>
        /// <param name="symbolDefinition">Define the symbol on this point.</param>
        public SymbolPoint(int frequency, int level, string symbolDefinition)
            : base(frequency,level)
		{
            this.symbolDefinition = symbolDefinition;
		}


        /// <summary>
        /// symbolDefinition that should be used to define the symbol on this point.
        /// </summary>
        public string SymbolDefinition
        {
            get { return symbolDefinition; }
            set { symbolDefinition = value; }
        }
	}
}
