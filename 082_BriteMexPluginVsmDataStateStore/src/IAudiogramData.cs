using System;
using BriteMex.Plugin.Shared.Vsm.Data.StateStore;
using BriteMex.Plugin.Vsm.VsmTypes;

namespace BriteMex.Plugin.Vsm.Data.StateStore
{
    /// <summary>
    /// Facade to get audiogram data.
    /// </summary>
    public interface IAudiogramData
    {
        #region methods

        /// <summary>
        /// Return an Audiogram curve set for the given test modality.
        /// </summary>
        /// <param name="testModality">Controls whether this is a HTL in an unaided condition, UCL, or HTL in an aided condition.</param>
        IAudiogramCurveSetPair this[TestModality testModality] { get; }


        /// <summary>
        /// Return normal audiogram.
        /// </summary>
        IAudiogramCurveSet NormalAudiogram { get; }

        /// <summary>
        /// Notifies listeners of changes in audiogam data.
        /// </summary>
        event EventHandler AudiogramDataChanged;

        /// <summary>
        /// Audiogram data have changed and needs to be saved?
        /// </summary>
        bool DataChanged { get; set; }

        #endregion
    }
}
