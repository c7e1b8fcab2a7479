/*
 * Collection of DpPoint values for a single curve, reporting a size of 48 to the ArrayOf base
 * through GetSize.
 */
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpCommon200_1XML;

namespace BriteMex.Data.Oae.DpGram200_1XML
{
    public class DpGramPoint48 : ArrayOf<DpPoint>
    {
        #region Protected Methods

        protected override int GetSize()
        {
            return 48;
        }

        #endregion Protected Methods
    }
}
