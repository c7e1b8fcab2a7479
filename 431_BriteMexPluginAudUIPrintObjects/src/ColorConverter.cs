namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
    /// <summary>
    /// The report's colour text: a colour as "#RRGGBB", the form the report's cells take (white is "#FFFFFF").
    /// </summary>
    internal static class ColorConverter
    {
        public static string HexColorConverter(System.Windows.Media.Color color)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }
    }
}
