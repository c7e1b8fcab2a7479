/*
 * Binds the generic monaural view base to DpGramGraph and adds nothing else.
 */
using BriteMex.Plugin.Oae.UI.DpCommon;

namespace BriteMex.Plugin.Oae.UI.DpOae
{
    #region Class (1) 

    public class DpOaeViewMonauralBase : DpViewMonauralBase<DpGramGraph>
    {
    }
    #endregion Class
}
