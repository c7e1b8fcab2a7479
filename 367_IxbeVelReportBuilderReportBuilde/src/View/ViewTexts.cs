namespace IxbeVel.ReportBuilder.ReportBuilder.View
{
    using System.Diagnostics.CodeAnalysis;
    using System.Resources;

    /// <summary>
    /// The texts of the report builder's own view controls (buttons and menu items that no view model labels), read
    /// from ViewTexts.resx.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class ViewTexts
    {
        private static readonly ResourceManager _rm = new ResourceManager("IxbeVel.ReportBuilder.ReportBuilder.View.ViewTexts", typeof(ViewTexts).Assembly);

        public static string Save => _rm.GetString("Save");

        public static string Close => _rm.GetString("Close");

        public static string AddPage => _rm.GetString("AddPage");

        public static string RemovePage => _rm.GetString("RemovePage");
    }
}
