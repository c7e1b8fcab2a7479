/*
 * Code-behind for the property designer control. It adds a bindable IsDirectory flag, false by
 * default, that markup can use to set the control's presentation for directory rows.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jaltatec.Bootstrapper.Configuration.Editors
{
    /// <summary>
    /// Interaction logic for PropertyEditorDesigner.xaml
    /// </summary>
    public partial class PropertyEditorDesigner : UserControl
    {
        public static readonly DependencyProperty IsDirectoryProperty = DependencyProperty.Register(
            "IsDirectory", typeof (bool), typeof (PropertyEditorDesigner), new PropertyMetadata(false));

        public PropertyEditorDesigner()
        {
            InitializeComponent();
        }

        public bool IsDirectory
        {
            get { return (bool) GetValue(IsDirectoryProperty); }
            set { SetValue(IsDirectoryProperty, value); }
        }
    }
}
