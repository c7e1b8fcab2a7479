/*
 * Sealed class with only an empty public constructor and no state.
 */
namespace BriteMex.Plugin.Aud
{
    public sealed class MagicFileManager
    {
        #region PUBLIC CONSTRUCTOR PART

        public MagicFileManager()
        {
        }

        #endregion PUBLIC CONSTRUCTOR PART
    }
}
