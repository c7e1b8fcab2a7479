namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// Immutable snapshot of the QuickSIN view's buttons (play and pause shown and enabled; stop,
    /// reset, reset-and-store and the sentence-list selection enabled), taken before a setup
    /// change and put back after it, like LipReadViewButtonState.
    /// </summary>
    internal class QuickSINViewButtonState
    {
        internal readonly bool IsPlayVisible;
        internal readonly bool IsPlayEnabled;
        internal readonly bool IsPauseVisible;
        internal readonly bool IsPauseEnabled;
        internal readonly bool IsStopEnabled;
        internal readonly bool IsResetEnabled;
        internal readonly bool IsResetAndStoreEnabled;
        internal readonly bool IsListSelectionEnabled;

        public QuickSINViewButtonState(bool isPlayVisible, bool isPlayEnabled, bool isPauseVisible, bool isPauseEnabled,
            bool isStopEnabled, bool isResetEnabled, bool isResetAndStoreEnabled, bool isListSelectionEnabled)
        {
            IsPlayVisible = isPlayVisible;
            IsPlayEnabled = isPlayEnabled;
            IsPauseVisible = isPauseVisible;
            IsPauseEnabled = isPauseEnabled;
            IsStopEnabled = isStopEnabled;
            IsResetEnabled = isResetEnabled;
            IsResetAndStoreEnabled = isResetAndStoreEnabled;
            IsListSelectionEnabled = isListSelectionEnabled;
        }
    }
}
