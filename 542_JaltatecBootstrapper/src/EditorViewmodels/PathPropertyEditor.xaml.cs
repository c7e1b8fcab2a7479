/*
 * A WPF control for picking a setup file path. It exposes SelectedLocation and Description as
 * bindable dependency properties. When nothing else supplies a DataContext, it creates its own
 * view model. That view model's command opens a file dialog with a setup-file filter and stores
 * the chosen path.
 */
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Command;
using Jaltatec.Bootstrapper.Configuration;
namespace Jaltatec.Bootstrapper.EditorViewmodels
{
    /// <summary>
    /// Interaction logic for PathPropertyEditor.xaml
    /// </summary>
    public partial class PathPropertyEditor : UserControl
    {

        /// <summary>
        /// Both dependency properties default to null and have no change callbacks.
        /// </summary>
        public static readonly DependencyProperty SelectedLocationProperty
            = DependencyProperty.Register("SelectedLocation", typeof(string), typeof(PathPropertyEditor),
            new PropertyMetadata(null));

        public static readonly DependencyProperty DescriptionProperty 
            = DependencyProperty.Register("Description", typeof(string), typeof(PathPropertyEditor),
            new PropertyMetadata(null));
  
     

        public string SelectedLocation
        {
            get { return (string)GetValue(SelectedLocationProperty); }
            set { SetValue(SelectedLocationProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public PathPropertyEditor()
        {
            InitializeComponent();
            // This check runs after InitializeComponent, so a DataContext set by the control's own
            // markup is kept and no view model is created.
            if (DataContext == null)
            {
                DataContext = new PathPropertyEditorVM();
            }
        }

    }


    public class PathPropertyEditorVM : ViewModelBase
    {
        public string Filter { get; set; }


        public PathPropertyEditorVM()
        {
            // The filter joins a localized label with the patterns after the pipe, which the
            // dialog offers as its file type choice.
            Filter = StringResources.ConfigViewModel_AddModuleHandler_Setup_files + "(*.msi;*.exe)|*.exe;*.msi*;.installconfig";
            SelectLocationCommand = new RelayCommand(() =>
            {
                var serivce = new FileDialogSerivceImpl<Microsoft.Win32.OpenFileDialog>(new Microsoft.Win32.OpenFileDialog());

                // The current path and Filter are handed to the dialog service, and whatever it
                // returns overwrites SelectedLocation.
                SelectedLocation = serivce.OpenFileDialog(SelectedLocation, Filter);
            });

        }

        public RelayCommand SelectLocationCommand { get; set; }


        public string SelectedLocation { get; set; }

    }
}
