/*
 * Ties the generic TeSe view base to the SE monaural view and SE graph types, adding only
 * constructors.
 */
namespace BriteMex.Plugin.Oae.UI.Se
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Windows.Controls;

    using BriteMex.Plugin.Oae.Common.Types;
    using BriteMex.Plugin.Oae.UI.UiCommon;
    using BriteMex.Plugin.Oae.UI.TeSeCommon;

    #endregion Using Directives

    public class SeViewBase : TeSeViewBase<SeViewMonaural, SeSpectralResponseGraph>
    {
        #region Constructors

        /// <summary>
        /// Passes the data, grouped by ear and then by curve index, to the base class.
        /// </summary>
        public SeViewBase(Dictionary<Ear, Dictionary<int, TeSeOaeData>> teSeOaeDatas)
            : base(teSeOaeDatas)
        {
        }

        public SeViewBase()
        {
        }

        #endregion Constructors
    }
}
