namespace BriteMex.Drivers.AuricalHit.Ui
{
    /// <summary>
    /// The browser page setup (header, footer, margins) as PrintService reads it, kept to be
    /// written back after a report changed it.
    /// </summary>
    internal class PrintMemento
    {
        public string Footer { get; set; }
        public string Header { get; set; }
        public string MarginBottom { get; set; }
        public string MarginLeft { get; set; }
        public string MarginRight { get; set; }
        public string MarginTop { get; set; }
    }
}
