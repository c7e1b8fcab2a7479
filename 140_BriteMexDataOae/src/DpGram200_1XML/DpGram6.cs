/*
 * Collection of DpGram curves whose GetSize override reports six entries to the ArrayOf base.
 */
using BriteMex.Data.Common;

namespace BriteMex.Data.Oae.DpGram200_1XML
{
    public class DpGram6 : ArrayOf<DpGram>
    {
        #region Protected Methods

        protected override int GetSize()
        {
            return 6;
        }

        #endregion Protected Methods
    }
}
