/*
 * Binds the generic TE/SE view base to the TE monaural view and line graph types, and only
 * forwards the data dictionary.
 */
using System.Collections.Generic;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.UI.TeSeCommon;

namespace BriteMex.Plugin.Oae.UI.Te
{
    public class TeViewBase : TeSeViewBase<TeViewMonaural, TeSpectralResponseLineGraph>
    {
        public TeViewBase(Dictionary<Ear, Dictionary<int, TeSeOaeData>> teSeOaeDatas)
            : base(teSeOaeDatas)
        {
        }

        public TeViewBase()
        {
        }
    }
}
