namespace NorvoVex.View
{
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for DefaultFilter.xaml
    /// </summary>
    public partial class DefaultFilter : UserControl
    {
        /// <summary>
        /// The code-behind only loads the markup and holds no logic of its own.
        /// </summary>
        public DefaultFilter()
        {
            this.InitializeComponent();
        }
    }
}
