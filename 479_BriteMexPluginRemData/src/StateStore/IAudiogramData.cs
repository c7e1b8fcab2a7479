/*
 * Contract for audiogram data: a curve-set pair per test modality, a normal audiogram set, and a
 * change flag with a change event.
 */
using System;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
	public interface IAudiogramData
	{
		IAudiogramCurveSetPair this[Types.TestModality testModality] { get; }
		IAudiogramCurveSet NormalAudiogram { get; }
		event EventHandler AudiogramDataChanged;
		bool DataChanged { get; set; }
	}
}
