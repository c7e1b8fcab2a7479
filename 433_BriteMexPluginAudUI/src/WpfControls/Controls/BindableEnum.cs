namespace BriteMex.Plugin.Aud.UI.WpfControls.Controls
{
    /// <summary>
    /// An enum value with the text shown for it in a selection list; the list shows the text.
    /// </summary>
    public class BindableEnum<T>
    {
        public BindableEnum(T enumType, string text)
        {
            EnumType = enumType;
            Text = text;
        }

        public T EnumType { get; private set; }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
