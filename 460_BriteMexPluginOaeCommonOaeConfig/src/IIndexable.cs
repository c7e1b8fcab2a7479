/*
 * Declares a single read-only int Index that callers can read from any implementing type.
 */
#region Using directives

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    public interface IIndexable
    {
        #region Properties

        int Index
        {
            get;
        }

        #endregion // Properties
    }
}
