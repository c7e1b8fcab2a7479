namespace Jaltatec.Bootstrapper.Configuration
{
    /// <summary>
    /// Interaction logic for PathPropertyEditor.xaml
    /// </summary>
    public partial class PathPropertyEditor
    {
        /// <summary>
        /// Code-behind for the path editor control; it only loads the markup.
        /// </summary>
        public PathPropertyEditor()
        {
            InitializeComponent();
        }
    }
}
