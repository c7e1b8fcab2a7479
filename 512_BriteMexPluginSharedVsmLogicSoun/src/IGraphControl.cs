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
	}
}
