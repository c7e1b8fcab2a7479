using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;
using BriteMex.Plugin.Oae.UI.DpCommon;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    /// <summary>
    /// DpIoViewBase - Parent class for View that supports Dp Otoacoustic Emissions.
    /// </summary>
    public class DpIoViewBase : DpViewBase<DpIoViewMonaural, DpIoGraph>
    {

        #region Constructors

        /// <summary>
        /// Passes the per-ear, per-key curve dictionaries straight to the generic base.
        /// </summary>
        public DpIoViewBase(Dictionary<Ear, Dictionary<int, DpCurve>> dpCurves)
            : base(dpCurves)
        {
            
        }

        /// <summary>
        /// Default empty Constructor.
        /// </summary>
        public DpIoViewBase()
        {
        }

        #endregion
    }
}
