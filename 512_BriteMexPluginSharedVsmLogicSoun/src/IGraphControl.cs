using System;
using BriteMex.SoundUtility;

namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{

	/// <summary>
	/// Combines graph control, disposal and calibration, so every implementer must release its
	/// resources and support calibration.
	/// </summary>
	public interface IGraphControl : IBaseGraph, IDisposable, ICalibration
	{
		/// <summary>
		/// Raised with a text warning rather than throwing.
		/// </summary>
		event EventHandler<EventArgs<string>> Warning;

		// The REM sound control (490) starts its graphs at a position for a duration;
		// every graph it holds has this Run
		void Run(int startPosmSec, int durationmSec);
	}
}
