using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Enums;
using IxbeVel.Audiometry.ToneModel.Interface.Tests;

namespace IxbeVel.Audiometry.ToneModel.Interface
{
	/// <summary>
	/// A tone audiogram: its tests (one per ear, transducer, level type and aid), the method, the
	/// audiometer, the reliability and the pediatric responses of the session.
	/// </summary>
	[DataContract]
	public class Tone
	{
		[DataMember]
		public ReadOnlyCollection<ToneTest> Tests { get; private set; }
		[DataMember]
		public ToneAudiogramType AudMethod { get; private set; }
		[DataMember]
		public AudiometricDevice DeviceInfo { get; private set; }
		[DataMember]
		public Reliability TestReliability { get; private set; }
		[DataMember]
		public Pediatric.Pediatric Pediatric { get; private set; }

		public Tone(IEnumerable<ToneTest> tests, ToneAudiogramType audMethod, AudiometricDevice deviceInfo, Reliability testReliability, Pediatric.Pediatric pediatric)
		{
			// A null tests argument yields an empty Tests collection.
			Tests = new ReadOnlyCollection<ToneTest>(tests == null ? new List<ToneTest>() : new List<ToneTest>(tests));
			AudMethod = audMethod;
			DeviceInfo = deviceInfo;
			TestReliability = testReliability;
			Pediatric = pediatric;
		}
	}
}
