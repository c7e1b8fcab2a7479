namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// An object whose properties take typed keys (a speech result row): the key described by
    /// info is applied to the property's old text, and the text to show is returned.
    /// </summary>
    public interface IKeyboardTarget
    {
        string Update(KeyboardTargetProperty property, string oldValue, KeyboardTargetInfo info);
    }
}
