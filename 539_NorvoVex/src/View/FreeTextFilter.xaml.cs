namespace NorvoVex.View
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FreeTextFilter.xaml
    /// </summary>
    public partial class FreeTextFilter : UserControl
    {
        public FreeTextFilter()
        {
            this.InitializeComponent();
        }
    }
}
