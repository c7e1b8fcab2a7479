/*
 * Command access to one tone audiogram, with one Process overload for each of the three tone
 * commands declared beside it.
 */
using System;
using NorsaVel.DataModel.Interface;
using IxbeVel.Audiometry.ToneModel.Interface.Commands;

namespace IxbeVel.Audiometry.ToneModel.Interface
{
	/// <summary>
	/// Command side of a tone audiogram.
	/// </summary>
	public interface IToneCmdModel : ICommandModelAccess<ToneId, DateTime, IToneReadModel, Tone>
	{
		/// <summary>
		/// The overload is chosen by the command's compile-time type.
		/// </summary>
		void Process(StoreMeasurementCmd cmd);
		void Process(ChooseDeviceCmd cmd);
		void Process(SetTestReliabilityCmd cmd);
	}
}
