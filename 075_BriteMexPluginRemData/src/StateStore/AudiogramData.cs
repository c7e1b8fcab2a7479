/*
 * Exposes the shared audiogram state through IAudiogramData using explicit interface members. Each
 * member forwards to the inherited member of the same name, so interface callers and base-class
 * callers read and change the same state.
 */
using System;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Plugin.Rem.Data.Configuration;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Modules.FftCurve.Interface;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Rem.Data.StateStore
{
    public class AudiogramData : BriteMex.Plugin.Shared.Vsm.Data.StateStore.AudiogramData, IAudiogramData
    {
        /// <summary>
        /// Ignores testModality: every modality gets the same Main pair.
        /// </summary>
        IAudiogramCurveSetPair IAudiogramData.this[TestModality testModality]
        {
            get
            {
                return Main;
            }
        }

        public AudiogramData()
        {
        }

        IAudiogramCurveSet IAudiogramData.NormalAudiogram
        {
            get
            {
                return NormalAudiogram;
            }
        }

        /// <summary>
        /// Subscribing through the interface attaches the handler to the inherited event, so it
        /// fires whenever the base class raises that event.
        /// </summary>
        event EventHandler IAudiogramData.AudiogramDataChanged
        {
            add
            {
                AudiogramDataChanged += value;
            }
            remove
            {
                AudiogramDataChanged -= value;
            }
        }

        /// <summary>
        /// Reading or setting through the interface reads or sets the inherited flag itself.
        /// </summary>
        bool IAudiogramData.DataChanged
        {
            get
            {
                return DataChanged;
            }
            set
            {
                DataChanged = value;
            }
        }
    }
}
