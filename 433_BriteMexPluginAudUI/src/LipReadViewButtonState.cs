/*
 * Holds a fixed set of five enabled flags for the lip-read view's controls: play, stop, reset,
 * reset-and-store and list selection. The constructor sets all five, and they cannot change
 * afterwards.
 */
namespace BriteMex.Plugin.Aud.UI
{
    internal class LipReadViewButtonState
    {
        internal readonly bool IsPlayEnabled;
        internal readonly bool IsStopEnabled;
        internal readonly bool IsResetEnabled;
        internal readonly bool IsResetAndStoreEnabled;
        internal readonly bool IsListSelectionEnabled;

        /// <summary>
        /// The argument order matches the field order, and every flag must be given.
        /// </summary>
        public LipReadViewButtonState( bool isPlayEnabled, bool isStopEnabled, bool isResetEnabled,
            bool isResetAndStoreEnabled, bool isListSelectionEnabled )
        {
            IsPlayEnabled = isPlayEnabled;
            IsStopEnabled = isStopEnabled;
            IsResetEnabled = isResetEnabled;
            IsResetAndStoreEnabled = isResetAndStoreEnabled;
            IsListSelectionEnabled = isListSelectionEnabled;
        }
    }
}
