/*
 * Binds the generic DpViewBase to the DP-OAE monaural view and DP-gram graph types.
 */
using System.Collections.Generic;
using System.Windows;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.DpCommon;

namespace BriteMex.Plugin.Oae.UI.DpOae
{

    #region Class (1) 

    public  class DpOaeViewBase : DpViewBase<DpOaeViewMonaural, DpGramGraph>
    {
        #region Constructors (2) 

        /// <summary>
        /// Curves keyed by ear and then by an int key are passed on unchanged.
        /// </summary>
        public DpOaeViewBase(Dictionary<Ear, Dictionary<int, DpCurve>> dpCurves)
            :
            base(dpCurves)
        {
        }

        public DpOaeViewBase()
        {
        }
        #endregion Constructors
    }
    #endregion Class
}
