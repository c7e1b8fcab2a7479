/*
 * Defines HIS measurement settings: output destination, sound source, and per-channel attack and
 * release times. Four range-checked channel values live in SimulationTimes, and AttackTimes and
 * ReleaseTimes supply their defaults. Each channel write raises SimulationTimesChanged, which
 * HisAdvancedMeasurement forwards and HisMeasurement turns into SimulationSettingsChanged plus the
 * base settings-changed call, so one leaf edit reaches listeners of the measurement. Copies go
 * through Initialize methods that write into existing objects, keeping these subscriptions intact.
 * The sound source may not be Live while the output is Speaker, and Initialize orders its writes
 * to respect that rule.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;

using BriteMex.Plugin.Shared.Vsm.Data;
using BriteMex.Plugin.Shared.Vsm.Logic;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;

using BriteMex.Utility;

namespace BriteMex.Plugin.Vsm.Data.Configuration {
    [Serializable]
	public sealed class HisMeasurement: CommonMeasurement, ICloneable {
		#region private members
		/// <summary>
		/// Created eagerly so the constructor can subscribe to its change event straight away.
		/// </summary>
		HisAdvancedMeasurement hisAdvancedMeasurement = new HisAdvancedMeasurement();
		#endregion

		public event EventHandler SimulationSettingsChanged;

		public HisMeasurement() {
			OutputDestination = OutputSelection.Headphone;
			hisAdvancedMeasurement.SimulationTimesChanged += new EventHandler(hisAdvancedMeasurement_SimulationTimesChanged);
		}
		
		/// <summary>
		/// Common values are copied by the base first; the order of the next writes then keeps the
		/// Live-with-Speaker check from throwing. Live with Speaker becomes TestSignal with
		/// Speaker: the source is changed first, then the output is set. Live with any other output
		/// writes the output field directly first, so the Live check sees the new destination. Any
		/// other source is set first and the output field is written after it.
		/// </summary>
		public void Initialize(HisMeasurement initialObject) {
			base.Initialize(initialObject);
			if (initialObject.SoundSourceSelection == SoundSource.Live) {
				if (initialObject.OutputDestination == OutputSelection.Speaker) {
					SoundSourceSelection = SoundSource.TestSignal;
					OutputDestination = initialObject.OutputDestination;
				} else {
					outputDestination = initialObject.OutputDestination;
					SoundSourceSelection = initialObject.SoundSourceSelection;
				}
			} else {
				SoundSourceSelection = initialObject.SoundSourceSelection;
				outputDestination = initialObject.OutputDestination;
			}
			// Copies the four attack and four release channels through their range-checked
			// setters; each write raises the change chain, so one copy raises
			// SimulationSettingsChanged eight times.
			hisAdvancedMeasurement.Initialize(initialObject.hisAdvancedMeasurement);
		}


        [GlobalizedProperty("HisAdvancedMeasurement", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", Category="AdvancedSettings")]
		[TypeConverter(typeof(HisAdvancedMeasurementConverter))]
		public HisAdvancedMeasurement HisAdvancedMeasurement {
			get { return hisAdvancedMeasurement; }
			set {
				if (hisAdvancedMeasurement != null) {
					hisAdvancedMeasurement.SimulationTimesChanged -= new EventHandler(hisAdvancedMeasurement_SimulationTimesChanged);
				}
				hisAdvancedMeasurement = value;
				if (hisAdvancedMeasurement != null) {
					hisAdvancedMeasurement.SimulationTimesChanged += new EventHandler(hisAdvancedMeasurement_SimulationTimesChanged);
				}
			}
		}

		[TypeConverter(typeof(OutputSelectionConverter))]	
		[DefaultValue(OutputSelection.Headphone)]
        [GlobalizedProperty("OutputDestination", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
		public override OutputSelection OutputDestination {
			get {
				return base.OutputDestination ;
			}
			set {
				base.OutputDestination = value;
			}
		}
	
		/// <summary>
		/// Re-raises with this measurement as sender, then calls the base OnSettingsChanged.
		/// </summary>
		private void hisAdvancedMeasurement_SimulationTimesChanged(object sender, EventArgs e) {
			if (SimulationSettingsChanged != null) {
				SimulationSettingsChanged(this, e);
			}
            OnSettingsChanged();
		}

		/// <summary>
		/// Excluded from XML serialization. The setter rejects Live while the output is Speaker
		/// with a localized message; changing the output later is not checked here.
		/// </summary>
		[XmlIgnore]
		public override BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.SoundSource SoundSourceSelection {
			get {
				return base.SoundSourceSelection;
			}
			set {
				if (OutputDestination == OutputSelection.Speaker && value == SoundSource.Live) {
					throw new InvalidOperationException(OdsResourceManager.Instance.GetString("strLiveNotPossibleWithSpeaker"));
				} else {
                    base.SoundSourceSelection = value;
                }
            }
		}
        #region ICloneable Members

        /// <summary>
        /// Starts from a default instance and copies this one in through Initialize, including the
        /// advanced times.
        /// </summary>
        public object Clone() {
            HisMeasurement hisMeasurement = new HisMeasurement();
            hisMeasurement.Initialize(this);
            return hisMeasurement; 
        }
        #endregion
    }

	/// <summary>
	/// Pairs attack and release times and merges their change events into one
	/// SimulationTimesChanged raised with this object as sender.
	/// </summary>
	public class HisAdvancedMeasurement: GlobalizedObject {

		internal event EventHandler SimulationTimesChanged;

		#region private members
		AttackTimes attackTimes = new AttackTimes();
		ReleaseTimes releaseTimes = new ReleaseTimes();
		#endregion

		public HisAdvancedMeasurement() {
			attackTimes.SimulationTimesChanged += new EventHandler(attackReleaseTimes_SimulationTimesChanged);
			releaseTimes.SimulationTimesChanged += new EventHandler(attackReleaseTimes_SimulationTimesChanged);
		}

		#region public properties

		/// <summary>
		/// Copies values into the existing objects instead of replacing them, so the handlers
		/// attached in the constructor stay valid.
		/// </summary>
		internal void Initialize(HisAdvancedMeasurement initialObject) {
			attackTimes.Initialize(initialObject.attackTimes);
			releaseTimes.Initialize(initialObject.releaseTimes);
		}
		
		[GlobalizedProperty("AttackTimes", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
		[TypeConverter(typeof(SimulationTimesConverter))]
		public AttackTimes AttackTimes {
			// Replacing the object moves the subscription the same way as
			// HisMeasurement.HisAdvancedMeasurement.
			get { return attackTimes; }
			set {
				if (attackTimes != null) {
					attackTimes.SimulationTimesChanged -= new EventHandler(attackReleaseTimes_SimulationTimesChanged);
				}
				attackTimes = value;
				if (attackTimes != null) {
					attackTimes.SimulationTimesChanged += new EventHandler(attackReleaseTimes_SimulationTimesChanged);
				}
			}
		}

		[GlobalizedProperty("ReleaseTimes", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
		[TypeConverter(typeof(SimulationTimesConverter))]
		public ReleaseTimes ReleaseTimes {
			get { return releaseTimes; }
			set {
				if (releaseTimes != null) {
					releaseTimes.SimulationTimesChanged -= new EventHandler(attackReleaseTimes_SimulationTimesChanged);
				}
				releaseTimes = value;
				if (releaseTimes != null) {
					releaseTimes.SimulationTimesChanged += new EventHandler(attackReleaseTimes_SimulationTimesChanged);
				}
			}
		}

		#endregion	
	
		/// <summary>
		/// Attack and release changes both arrive here, so listeners cannot tell which of the two
		/// changed.
		/// </summary>
		private void attackReleaseTimes_SimulationTimesChanged(object sender, EventArgs e) {
			if (SimulationTimesChanged != null) {
				SimulationTimesChanged(this, e);
			}
		}

	}

	/// <summary>
	/// Four per-channel time values, each kept within min and max by its setter and shown through
	/// MilliSecondConverter.
	/// </summary>
	public abstract class SimulationTimes: GlobalizedObject {
		#region private members
		/// <summary>
		/// Inclusive bounds for every channel setter: 3 and 300 are accepted, 2 throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		const double min = 3;
		const double max = 300;
		double channel_0;
		double channel_1;
		double channel_2;
		double channel_3;
		#endregion

		internal event EventHandler SimulationTimesChanged;

        /// <summary>
        /// Copies through the setters, so each value is range-checked and raises the change event.
        /// An out-of-range value throws with the earlier channels already copied.
        /// </summary>
        internal void Initialize(SimulationTimes initialObject) {		
            Channel_0 = initialObject.Channel_0;
			Channel_1 = initialObject.Channel_1;
			Channel_2 = initialObject.Channel_2;
			Channel_3 = initialObject.Channel_3;
		}

		[XmlIgnore]
		public double this[int index] {
			get {
				switch(index) {
					case 0:
						return Channel_0;
					case 1:
						return Channel_1;
					case 2:
						return Channel_2;
					case 3:
						return Channel_3;
					default:
						throw new IndexOutOfRangeException();
				}
			}
			set {
				switch(index) {
					case 0:
						Channel_0 = value;
						break;
					case 1:
						Channel_1 = value;
						break;
					case 2:
						Channel_2 = value;
						break;
					case 3:
						Channel_3 = value;
						break;
					default:
						throw new IndexOutOfRangeException();
				}
			}
		}		
		
		[TypeConverter(typeof(MilliSecondConverter))]
        [GlobalizedProperty("Channel_0", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
		public virtual double Channel_0 {
			get {
				return channel_0;
			}
			set {
				Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", "Channel_0", value, min, max); 
				channel_0 = value;
                OnSimulationTimesChanged();
			}
		}

		[TypeConverter(typeof(MilliSecondConverter))]
        [GlobalizedProperty("Channel_1", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
		public virtual double Channel_1 {
			get {
				return channel_1;
			}
			set {
				Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", "Channel_1", value, min, max); 
				channel_1 = value;
                OnSimulationTimesChanged();
			}
		}

		[TypeConverter(typeof(MilliSecondConverter))]
        [GlobalizedProperty("Channel_2", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
		public virtual double Channel_2 {
			get {
				return channel_2;
			}
			set {
				Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", "Channel_2", value, min, max); 
				channel_2 = value;
                OnSimulationTimesChanged();
			}
		}

		[TypeConverter(typeof(MilliSecondConverter))]
        [GlobalizedProperty("Channel_3", Table="BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions")]
		public virtual double Channel_3 {
			get {
				return channel_3;
			}
			set {
				Configuration.CheckRange("BriteMex.Plugin.Vsm.Data.Configuration.MeasurementOptions", "Channel_3", value, min, max); 
				channel_3 = value;
                OnSimulationTimesChanged();
			}
		}

		/// <summary>
		/// Raised after each accepted channel write.
		/// </summary>
		private void OnSimulationTimesChanged() {
			if (SimulationTimesChanged != null) {
				SimulationTimesChanged(this, EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Sets default attack times through the range-checked setters; no handler is attached yet
	/// while the constructor runs, so these writes notify nobody.
	/// </summary>
	public class AttackTimes : SimulationTimes {
		public AttackTimes() {
			Channel_0 = 50;
			Channel_1 = 20;
			Channel_2 = 10;
			Channel_3 = 10;
		}

		/// <summary>
		/// The attribute mirrors the constructor default; each override only adds it and defers to
		/// the base.
		/// </summary>
		[DefaultValue(50.0)]
		public override double Channel_0 	{
			get { return base.Channel_0; }
			set { base.Channel_0 = value; }
		}

		[DefaultValue(20.0)]
		public override double Channel_1 	{
			get { return base.Channel_1; }
			set { base.Channel_1 = value; }
		}

		[DefaultValue(10.0)]
		public override double Channel_2 	{
			get { return base.Channel_2; }
			set { base.Channel_2 = value; }
		}

		[DefaultValue(10.0)]
		public override double Channel_3 	{
			get { return base.Channel_3; }
			set { base.Channel_3 = value; }
		}
	}

	/// <summary>
	/// Default release times, set the same way as AttackTimes; all four lie within the 3 to 300
	/// range.
	/// </summary>
	public class ReleaseTimes : SimulationTimes {
		public ReleaseTimes() {
			Channel_0 = 100;
			Channel_1 = 30;
			Channel_2 = 15;
			Channel_3 = 15;
		}

		/// <summary>
		/// Kept equal to the constructor value so default detection matches the constructed state.
		/// </summary>
		[DefaultValue(100.0)]
		public override double Channel_0 	{
			get { return base.Channel_0; }
			set { base.Channel_0 = value; }
		}

		[DefaultValue(30.0)]
		public override double Channel_1 	{
			get { return base.Channel_1; }
			set { base.Channel_1 = value; }
		}

		[DefaultValue(15.0)]
		public override double Channel_2 	{
			get { return base.Channel_2; }
			set { base.Channel_2 = value; }
		}

		[DefaultValue(15.0)]
		public override double Channel_3 	{
			get { return base.Channel_3; }
			set { base.Channel_3 = value; }
		}
	}
}
