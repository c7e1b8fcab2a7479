/*
 * Contract for a sound source: PreparePresenting returns a bool, Present plays level_2cc_dB on a
 * side, StopPresenting ends it, and SoundPresented reports each play.
 */
using System;
using System.Collections.Generic;

using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem
{
    public interface ISoundPresenter
    {
        bool PreparePresenting();
        void Present(EarStates side, int level_2cc_dB);
        void StopPresenting();

        Dictionary<Ear, string> Identifier { get; }
        event EventHandler<SoundPresentedArg> SoundPresented;
        
    }
}
