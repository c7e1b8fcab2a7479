namespace NorvoVex.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for TimeRangeFilter.xaml
    /// </summary>
    public partial class TimeRangeFilter : UserControl
    {
        public TimeRangeFilter()
        {
            this.InitializeComponent();
        }
    }
}
