namespace IxbeVel.Pmm.FreeStyleModel.Interface.ConfigurationModel
{
    /// <summary>
    /// Settings of a free-style report element. The property names are the keys the element's
    /// settings are stored under; the enum settings hold the member names as text.
    /// </summary>
    public class FreeStyleElementSettings
    {
        public string EarState { get; set; }

        public string FittingMode { get; set; }

        public string ViewMode { get; set; }

        public string Scale { get; set; }

        public string HeaderText { get; set; }
    }
}
