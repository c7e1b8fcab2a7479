/*
 * Bundles speech tests with the audiometric device used; the constructor rebuilds each test, so
 * Tests is a read-only list detached from the caller's sequence.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.SpeechModel.Interface
{
	[DataContract]
	public class Speech
	{
		[DataMember]
		public ReadOnlyCollection<SpeechTest> Tests { get; private set; }
		[DataMember]
		public AudiometricDevice AudiometricDevice { get; private set; }

		public Speech(IEnumerable<SpeechTest> tests, AudiometricDevice audiometricDevice)
		{
			var safeElements = new List<SpeechTest>();
			// A null sequence gives an empty Tests, while a null element inside it throws at the
			// copy below.
			if (tests == null)
				tests = safeElements;

			foreach (var speechTest in tests)
			{
				safeElements.Add(new SpeechTest(speechTest.Conditions, speechTest.Points, speechTest.SpeechSentences));
			}
			Tests = new ReadOnlyCollection<SpeechTest>(safeElements);
			AudiometricDevice = audiometricDevice;
		}
	}
}
