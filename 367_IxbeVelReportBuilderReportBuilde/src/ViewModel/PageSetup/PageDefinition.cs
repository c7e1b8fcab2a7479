/*
 * Holds a named paper size in 96 dots-per-inch units; a null Width or Height marks the custom
 * entry, whose sizes PageSetupVM leaves unchanged when it is selected.
 */
namespace IxbeVel.ReportBuilder.ReportBuilder.ViewModel.PageSetup
{
    public class PageDefinition
    {
        public PageDefinition(string displayName, double? width, double? height)
        {
            this.DisplayName = displayName;
            this.Width = width;
            this.Height = height;
        }

        public string DisplayName { get; private set; }

        public double? Width { get; private set; }

        public double? Height { get; private set; }
    }
}
