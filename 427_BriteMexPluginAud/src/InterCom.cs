/*
 * Holds a group of on/off flags, short level values and a microphone choice as nullable fields,
 * where null means the setting is absent. It converts between full settings objects and partial
 * deltas. MergeDeltaInterCom builds a target by taking each non-null delta value and otherwise
 * falling back to the original. ExtractDeltaInterCom does the reverse: it keeps only the values
 * that differ between two objects and nulls the rest. Both methods walk the public read/write
 * properties by reflection, so a new setting takes part only if it has a public property with both
 * getter and setter.
 */
using System.Reflection;

namespace BriteMex.Plugin.Aud
{
	/// <summary>
	/// InterCom object
	/// </summary>
	public sealed class InterCom :
		IInterCom,
		IDeltaInterCom,
		System.ICloneable
	{
		#region constants
		/// <summary>
		/// These are the values Initialize assigns. A delta object built with InterCom(false) skips
		/// them, so every field in it starts null.
		/// </summary>
		private const bool monitorOnDefault = false;
		private const bool monitorOn1Default = false;
		private const bool monitorOn2Default = false;
		private const short monitorLevel1Default = -100;
		private const short monitorLevel2Default = -100;
		private const bool talkbackOnDefault = false;
		private const short talkbackLevelDefault = 0;
		private const bool talkToAssistantOnDefault = false;
		private const bool talkForwardOnDefault = false;
		private const short talkForwardLevelDefault = 0;
		
		private const bool allowToneStimulationDefault = false;
		
		private const MicrophoneSelection microphoneSelectionDefault = BriteMex.Plugin.Aud.MicrophoneSelection.Table;
		private const short micLevelHeadsetDefault = 0;
		private const short micLevelTableDefault = 0;
		/// <summary>
		/// These are the default bounds for microphone levels, -20 to 24. Initialize and the
		/// parameterised constructor use them, while the copy constructor takes the bounds from its
		/// source.
		/// </summary>
		private const short micLevelMinDefault = -20;
		private const short micLevelMaxDefault = 24;
		
		private const short streamingLevelADefault = 0;
		private const short streamingLevelBDefault = 0;
		private const short lineInLevelADefault = 0;
		private const short lineInLevelBDefault = 0;
		
		private const short patientResponseSignalLevelDefault = 0;
		#endregion
		
		#region variables
		/// <summary>
		/// A null field marks a setting as absent, as in a delta from CreateDeltaInterCom. A full
		/// settings object has every field set.
		/// </summary>
		private bool? monitorOn;
		private bool? monitorOn1;
		private bool? monitorOn2;
		private short? monitorLevel1;
		private short? monitorLevel2;
		private bool? talkbackOn;
		private short? talkbackLevel;
		private bool? talkToAssistantOn;
		private bool? talkForwardOn;
		private short? talkForwardLevel;
		
		private bool? allowToneStimulation;

		private MicrophoneSelection? microphoneSelection;
		private short? micLevelHeadset;
		private short? micLevelTable;
		private short? micLevelMin;
		private short? micLevelMax;
		
		private short? streamingLevelA;
		private short? streamingLevelB;
		private short? lineInLevelA;
		private short? lineInLevelB;
		
		private short? patientResponseSignalLevel;
		#endregion
		#region constructors
		public InterCom() : this(true)
		{
		}

		/// <summary>
		/// Passing false leaves every field null, which gives an empty delta. Reading such an
		/// object through IInterCom throws InvalidOperationException, because each getter calls
		/// Value on a null field.
		/// </summary>
		public InterCom(bool initialize)
		{
			if (initialize)
			{
				Initialize();
			}
		}
		
		/// <summary>
		/// Sets every field, including the microphone bounds, so an object from the parameterless
		/// constructor can be read through IInterCom without throwing.
		/// </summary>
		private void Initialize()
		{
			this.monitorOn = monitorOnDefault;
			this.monitorOn1 = monitorOn1Default;
			this.monitorOn2 = monitorOn2Default;
			this.monitorLevel1 = monitorLevel1Default;
			this.monitorLevel2 = monitorLevel2Default;
			this.talkbackOn = talkbackOnDefault;
			this.talkbackLevel = talkbackLevelDefault;
            this.talkToAssistantOn = talkToAssistantOnDefault;
            this.talkForwardOn = talkForwardOnDefault;
            this.talkForwardLevel = talkForwardLevelDefault;
			
			this.allowToneStimulation = allowToneStimulationDefault;

			this.microphoneSelection = microphoneSelectionDefault;
			this.micLevelHeadset = micLevelHeadsetDefault;
			this.micLevelTable = micLevelTableDefault;
			this.micLevelMin = micLevelMinDefault;
			this.micLevelMax = micLevelMaxDefault;
			
			this.streamingLevelA = streamingLevelADefault;
			this.streamingLevelB = streamingLevelBDefault;
			this.lineInLevelA = lineInLevelADefault;
			this.lineInLevelB = lineInLevelBDefault;
			
			this.patientResponseSignalLevel = patientResponseSignalLevelDefault;
		}

        /// <summary>
        /// Each setting comes from an argument except the microphone bounds, which are set to the
        /// defaults of -20 and 24 at the end.
        /// </summary>
        public InterCom(bool monitorOn, bool monitorOn1, bool monitorOn2, short monitorLevel1, short monitorLevel2,
            bool talkbackOn, short talkbackLevel, bool talkToAssistantOn, bool talkForwardOn, short talkForwardLevel,
            bool allowToneStimulation, MicrophoneSelection microphoneSelection, short micLevelHeadset, short micLevelTable,
            short streamingLevelA, short streamingLevelB, short lineInLevelA, short lineInLevelB, short patientResponseSignalLevel)
		{
			this.monitorOn = monitorOn;
			this.monitorOn1 = monitorOn1;
			this.monitorOn2 = monitorOn2;
			this.monitorLevel1 = monitorLevel1;
			this.monitorLevel2 = monitorLevel2;
			this.talkbackOn = talkbackOn;
			this.talkbackLevel = talkbackLevel;
            this.talkToAssistantOn = talkToAssistantOn;
			this.talkForwardOn = false;
            this.talkForwardLevel = talkForwardLevel;
			
			this.allowToneStimulation = false;
			
			this.microphoneSelection = microphoneSelection;
			this.micLevelHeadset = micLevelHeadset;
			this.micLevelTable = micLevelTable;
			
			this.streamingLevelA = streamingLevelA;
			this.streamingLevelB = streamingLevelB;
			this.lineInLevelA = lineInLevelA;
			this.lineInLevelB = lineInLevelB;
			
			this.patientResponseSignalLevel = patientResponseSignalLevel;
			
			this.micLevelMin = micLevelMinDefault;
			this.micLevelMax = micLevelMaxDefault;
		}

		/// <summary>
		/// The source's interface getters return plain values, so the copy has every field set,
		/// including the microphone bounds.
		/// </summary>
		public InterCom(IInterCom iInterCom)
		{
			this.monitorOn = iInterCom.MonitorOn;
			this.monitorOn1 = iInterCom.MonitorOn1;
			this.monitorOn2 = iInterCom.MonitorOn2;
			this.monitorLevel1 = iInterCom.MonitorLevel1;
			this.monitorLevel2 = iInterCom.MonitorLevel2;
			this.talkbackOn = iInterCom.TalkbackOn;
			this.talkbackLevel = iInterCom.TalkbackLevel;
			this.talkToAssistantOn = iInterCom.TalkToAssistantOn;
			this.talkForwardOn = iInterCom.TalkForwardOn;
			this.talkForwardLevel = iInterCom.TalkForwardLevel;
			
			this.allowToneStimulation = iInterCom.AllowToneStimulation;
			
			this.microphoneSelection = iInterCom.MicrophoneSelection;
			this.micLevelHeadset = iInterCom.MicLevelHeadset;
			this.micLevelTable = iInterCom.MicLevelTable;
			
			this.streamingLevelA = iInterCom.StreamingLevelA;
			this.streamingLevelB = iInterCom.StreamingLevelB;
			this.lineInLevelA = iInterCom.LineInLevelA;
			this.lineInLevelB = iInterCom.LineInLevelB;
			
			this.patientResponseSignalLevel = iInterCom.PatientResponseSignalLevel;
			
			this.micLevelMin = iInterCom.MicLevelMin;
			this.micLevelMax = iInterCom.MicLevelMax;
		}
		#endregion
		#region properties
		/// <summary>
		/// These nullable accessors are the properties that the reflection-based merge and extract
		/// methods enumerate, because each has both a getter and a setter.
		/// </summary>
		public bool? MonitorOn {
			get {return this.monitorOn;}
			set {this.monitorOn = value;}
		}
		
		public bool? MonitorOn1 {
			get {return this.monitorOn1;}
			set {this.monitorOn1 = value;}
		}
		
		public bool? MonitorOn2 {
			get {return this.monitorOn2;}
			set {this.monitorOn2 = value;}
		}
		
		public short? MonitorLevel1 {
			get {return this.monitorLevel1;}
			set {this.monitorLevel1 = value;}
		}
		
		public short? MonitorLevel2 {
			get {return this.monitorLevel2;}
			set {this.monitorLevel2 = value;}
		}
		
		public bool? TalkbackOn {
			get {return this.talkbackOn;}
			set {this.talkbackOn = value;}
		}
		
		public short? TalkbackLevel {
			get {return this.talkbackLevel;}
			set {this.talkbackLevel = value;}
		}
		
		public bool? TalkToAssistantOn {
			get {return this.talkToAssistantOn;}
			set {this.talkToAssistantOn = value;}
		}
		
		public bool?  TalkForwardOn  {
			get {return this.talkForwardOn;}
			set {this.talkForwardOn = value;}
		}
		
		public short? TalkForwardLevel {
			get {return this.talkForwardLevel;}
			set {this.talkForwardLevel = value;}
		}
		
		public bool? AllowToneStimulation {
			get {return this.allowToneStimulation;}
			set {this.allowToneStimulation = value;}
		}
		
		public MicrophoneSelection? MicrophoneSelection {
			get {return this.microphoneSelection;}
			set {this.microphoneSelection = value;}
		}
		
		public short? MicLevelHeadset {
			get {return this.micLevelHeadset;}
			set {this.micLevelHeadset = value;}
		}
		
		public short? MicLevelTable {
			get {return this.micLevelTable;}
			set {this.micLevelTable = value;}
		}

		public short? MicLevelMin {
			get {return this.micLevelMin;}
			set {this.micLevelMin = value;}
		}

		public short? MicLevelMax {
			get {return this.micLevelMax;}
			set {this.micLevelMax = value;}
		}
		
		public short? StreamingLevelA {
			get {return this.streamingLevelA;}
			set {this.streamingLevelA = value;}
		}

		public short? StreamingLevelB {
			get {return this.streamingLevelB;}
			set {this.streamingLevelB = value;}
		}

		public short? LineInLevelA {
			get {return this.lineInLevelA;}
			set {this.lineInLevelA = value;}
		}

		public short? LineInLevelB {
			get {return this.lineInLevelB;}
			set {this.lineInLevelB = value;}
		}
		
		public short? PatientResponseSignalLevel {
			get {return this.patientResponseSignalLevel;}
			set {this.patientResponseSignalLevel = value;}
		}
		#endregion
		#region ICloneable Implementation
		/// <summary>
		/// MemberwiseClone is enough here: every field is a nullable value type, so the copy shares
		/// no mutable state with the original.
		/// </summary>
		public object Clone()
		{
			return this.MemberwiseClone();
		}
		#endregion
		
		#region IInterCom Implementation
		/// <summary>
		/// Each explicit IInterCom member unwraps its nullable with Value and throws
		/// InvalidOperationException when the field is null. Because these members are explicit,
		/// they are not public, so the reflection loops below skip them.
		/// </summary>
		bool IInterCom.MonitorOn {
			get {return this.monitorOn.Value;}
		}
		
		bool IInterCom.MonitorOn1 {
			get {return this.monitorOn1.Value;}
		}
		
		bool IInterCom.MonitorOn2 {
			get {return this.monitorOn2.Value;}
		}

		short IInterCom.MonitorLevel1 {
			get {return this.monitorLevel1.Value;}
		}

		short IInterCom.MonitorLevel2 {
			get {return this.monitorLevel2.Value;}
		}
		
		bool IInterCom.TalkbackOn {
			get {return this.talkbackOn.Value;}
		}

		short IInterCom.TalkbackLevel {
			get {return this.talkbackLevel.Value;}
		}

		bool IInterCom.TalkToAssistantOn {
			get {return this.talkToAssistantOn.Value;}
		}

		bool IInterCom.TalkForwardOn  {
			get {return this.talkForwardOn.Value;}
		}
		
		short IInterCom.TalkForwardLevel {
			get {return this.talkForwardLevel.Value;}
		}

		bool IInterCom.AllowToneStimulation {
			get { return this.allowToneStimulation.Value; }
		}

		MicrophoneSelection IInterCom.MicrophoneSelection {
			get {return this.microphoneSelection.Value;}
		}

		short IInterCom.MicLevelHeadset {
			get {return this.micLevelHeadset.Value;}
		}

		short IInterCom.MicLevelTable {
			get {return this.micLevelTable.Value;}
		}

		short IInterCom.MicLevelMin {
			get {return this.micLevelMin.Value;}
		}

		short IInterCom.MicLevelMax {
			get {return this.micLevelMax.Value;}
		}
		short IInterCom.StreamingLevelA {
			get {return this.streamingLevelA.Value;}
		}
		
		short IInterCom.StreamingLevelB {
			get {return this.streamingLevelB.Value;}
		}
		
		short IInterCom.LineInLevelA {
			get {return this.lineInLevelA.Value;}
		}
		
		short IInterCom.LineInLevelB {
			get {return this.lineInLevelB.Value;}
		}
		
		short IInterCom.PatientResponseSignalLevel {
			get {return this.patientResponseSignalLevel.Value;}
		}
		#endregion
		#region public static methods
		/// <summary>
		/// Starts from a default-populated object, then overwrites every read/write property with
		/// the merged value.
		/// </summary>
		public static InterCom CreateMergedInterCom(InterCom orgInterCom, InterCom deltaInterCom)
		{
			InterCom newInterCom = new InterCom();
			MergeDeltaInterCom(newInterCom, orgInterCom, deltaInterCom);
			return newInterCom;
		}

		public static void MergeDeltaInterCom(InterCom newInterCom, InterCom orgInterCom, InterCom deltaInterCom)
		{
			// Only public instance properties are returned, so the explicit IInterCom members are
			// left out. The CanRead and CanWrite check keeps only the settable nullable
			// properties.
			foreach (PropertyInfo propertyInfo in typeof(InterCom).GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (propertyInfo.CanRead && propertyInfo.CanWrite)
				{
					object newValue;
					// A nullable that has a value boxes to its underlying value, and one without a
					// value boxes to null. So the null test below means the setting is absent from
					// the delta.
					object deltaValue = propertyInfo.GetValue(deltaInterCom, null);
					
					// Example: an original MonitorLevel1 of -100 with a delta of -40 gives -40,
					// and a null delta TalkbackLevel keeps the original's value. When both are
					// null, the target property is set to null.
					if (deltaValue != null)
					{
						newValue = deltaValue;
					}
					else
					{
						newValue = propertyInfo.GetValue(orgInterCom, null);
					}
					
					propertyInfo.SetValue(newInterCom, newValue, null);
				}
			}
		}
		
		public static InterCom CreateDeltaInterCom(InterCom newInterCom, InterCom oldInterCom)
		{
			// Starts with every field null. Every read/write property is then written, so only the
			// values that differ end up non-null.
			InterCom deltaInterCom = new InterCom(false);
			ExtractDeltaInterCom(deltaInterCom, newInterCom, oldInterCom);
			return deltaInterCom;
		}

		/// <summary>
		/// Works as the inverse of MergeDeltaInterCom: merging the result onto oldInterCom
		/// reproduces newInterCom's values, because unchanged settings fall back to old values that
		/// equal the new ones.
		/// </summary>
		public static void ExtractDeltaInterCom(InterCom deltaInterCom, InterCom newInterCom, InterCom oldInterCom)
		{
			foreach (PropertyInfo propertyInfo in typeof(InterCom).GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (propertyInfo.CanRead && propertyInfo.CanWrite)
				{
					// newValue must not be null, because Equals is called on it. So newInterCom
					// needs every setting present.
					object newValue = propertyInfo.GetValue(newInterCom, null);
					object oldValue = propertyInfo.GetValue(oldInterCom, null);
					
					object deltaValue;
					
					// Boxed values compare by value. A new TalkbackLevel of 6 against an old 5
					// puts 6 in the delta, while 5 against 5 puts null. A null old value counts as
					// different.
					if (!newValue.Equals(oldValue))
					{
						 deltaValue = newValue;
					}
					else
					{
						deltaValue = null;
					}
					
					propertyInfo.SetValue(deltaInterCom, deltaValue, null);
				}
			}
		}
		#endregion
	}
}
