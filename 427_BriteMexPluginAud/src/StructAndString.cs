namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// A value together with its display text; ToString gives the text, so lists show it.
    /// </summary>
    public class StructAndString<T> where T : struct
    {
        public StructAndString(T value, string text)
        {
            Value = value;
            Text = text;
        }

        public T Value { get; private set; }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
