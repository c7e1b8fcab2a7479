using System;
using System.Collections.Generic;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
	/// <summary>IGetToneDataCommand command</summary>
	public interface IGetToneDataCommand : IDeviceCommand
	{
		/// <summary> Data for a specific patient</summary>
		String ClientId { get; set; }

		/// <summary>Record Number to avoid same data being read</summary>
		long RecordNumber { get; }

        /// <summary>AUD curve </summary>
		IList<ToneAudiogramData> AudCurve { get; }

        /// <summary>UCL curve </summary>
		IList<ToneAudiogramData> UclCurve { get; }
		/// <summary>MCL curve</summary>
		IList<ToneAudiogramData> MclCurve { get; }

	}
}
