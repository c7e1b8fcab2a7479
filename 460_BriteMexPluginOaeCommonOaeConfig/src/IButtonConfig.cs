/*
 * Declares the members shared by the DPIO, DPOAE, SE and TE button interfaces.
 */
#region Using directives

#endregion // Using directives

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{
    public interface IButtonConfig
    {
        string Title
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only, so each implementer sets the limit.
        /// </summary>
        int MaxTitleLength
        {
            get;
        }

        bool ActiveInSequence
        {
            get;
            set;
        }
    }
}
