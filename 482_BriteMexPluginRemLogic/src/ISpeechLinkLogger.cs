/*
 * Defines the logger modes, a per-ear result record and the contract of a speech-link logger that
 * either listens or measures explicitly and then reports LTASS curves and VU levels per ear
 * through ResultsUpdated.
 */
using System.Collections.Generic;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Data.Configuration;

namespace BriteMex.Plugin.Rem.Logic
{
	public enum LoggerMode
	{
		Chirp,
		Speaker,
		Probe,
		General,
		// The speech-link logger's (481) default mode
		Both = 32768,
		// The signal debugger (500) sets the logger back to no mode after a result (no counterpart)
		Disabled = 57344
	}

	/// <summary>
	/// The VU fields are nullable, so an ear can lack a value, in line with the nullable getters of
	/// the logger.
	/// </summary>
	public struct LoggerResult
	{
		public int[] ltassRef;
		public int[] ltassProbe;
		public int? vuMeasured;
		public int? vuCalculated;
	}

	public delegate void LoggerResultEvent(Dictionary<Ear, LoggerResult> result);

	public interface ISpeechLinkLogger
	{
		event LoggerResultEvent ResultsUpdated;

		/// <summary>
		/// Mode, configuration and logging flag are write-only and cannot be read back through this
		/// interface.
		/// </summary>
		LoggerMode Mode { set; }
		PersistedConfiguration PersistedConfiguration { set; }
		bool LoggingActive { set; }
		void StartListening();

		void StopListening();

		void StartExplicitMeasurement();

		void StopExplicitMeasurement();

		void Reset();

		int? GetVUMeasured(Ear ear);

		int? GetVUCalculated(Ear ear);

		/// <summary>
		/// Writes into an array the caller supplies instead of returning a new one.
		/// </summary>
		void Convert161To21(int[] src_cB_, int[] dst_cB_);
		int[] GetLTASSRef(Ear ear);
		int[] GetLTASSProbe(Ear ear);
	}
}
