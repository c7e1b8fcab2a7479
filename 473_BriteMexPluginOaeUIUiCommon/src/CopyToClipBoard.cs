namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    using System.Windows;

    /// <summary>
    /// Puts the text the copy commands build (tab-separated curve data) on the clipboard.
    /// </summary>
    public static class CopyToClipBoard
    {
        public static void CopyTextToClipboard(string text)
        {
            Clipboard.SetText(text);
        }
    }
}
