/*
 * A monaural base for DP input/output views that fixes DpViewMonauralBase's graph type to
 * DpIoGraph and adds no members of its own.
 */
using System.Windows;
using System.Windows.Controls;

using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Utility;

using BriteMex.Plugin.Oae.UI.DpCommon;

namespace BriteMex.Plugin.Oae.UI.DpIo
{
    public class DpIoViewMonauralBase : DpViewMonauralBase<DpIoGraph>
    {

        #region Constructors

        /// <summary>
        /// default constructor
        /// </summary>
        public DpIoViewMonauralBase()
        {

        }



        #endregion

    }
}
