/*
 * Holds one ear's speech recognition score and signal-to-noise text as bindable properties. SNR is
 * stored under the key "WRS1SNR".
 */
using NorsaVel.WpfMvvm;
using IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.SpeechPresentation.ViewModel.SpeechTableWrsSrs
{
	public class SpeechRecognitionRow : ViewModelBase
	{
		public Ears Ear { get; set; }
	
		public SpeechPointHelper WRS { get { return GetValue<SpeechPointHelper>("WRS"); } set{ SetValue("WRS", value);} }
		public string SNR { get { return GetValue<string>("WRS1SNR"); } set{ SetValue("WRS1SNR", value);} }
	}
}
