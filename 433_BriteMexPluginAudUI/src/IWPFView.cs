using System;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// A WPF test view as its Windows Forms host (WPFHostView, 430) drives it: the audiometer and
	/// configuration it is given, the updates it takes, the commands and the key messages it raises.
	/// </summary>
	public interface IWPFView
	{
		EarStates SelectedEar { get; set; }

		IAudioDevice Audiometer { get; set; }

		IConfiguration Configuration { get; set; }

		event EventHandler<EventArgs<CPCommandDescriptor>> CommandRequest;

		event EventHandler<CommandEventArgs> Command;

		/// <summary>
		/// Raised with a key message built from a key the view was given, for the host's key preview.
		/// </summary>
		event EventHandler<ProcessKeyPreviewMsgArgs> ProcessKeyPreviewMsg;

		void UpdateView(IAudioMeasurement audiogram);

		void UpdateReadonlyPartOfView(IAudioMeasurement audiogram);

		void UpdateControl(IConfiguration config);

		void UpdateControl(IMeasurementSettings meas, IDeltaMeasurementSettings deltaMeas);

		void SetStimulusDescription(string description);

		void Activate(bool activate);

		void SetPta(PtaInfo ptaInfo);

		void SetCptAma(int cptAmaLeft, int cptAmaRight);

		void SetSii(int siiLeft, int siiRight);
	}
}
