using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Interop;
using GalaSoft.MvvmLight;
namespace Jaltatec.Bootstrapper
{
    /// <summary>
    /// This class is intended to be injected to a WPF window (System.Windows.Window),
    /// with the purpose of extracting the window handle for that very same window.
    /// </summary>
    public class ExtractWindowhandleBehaviour : Behavior<System.Windows.Window>
    {
        /// <summary>
        /// The handle only exists once the window is loaded, so it is read in Loaded and not here.
        /// </summary>
        protected override void OnAttached()
        {
            AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            base.OnAttached();
        }

        void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Only view models derived from ViewModelBase receive the handle; other data contexts
            // are left as they are.
            if (AssociatedObject.DataContext is ViewModelBase)
            {
                (AssociatedObject.DataContext as ViewModelBase).ViewWindowHandle = new WindowInteropHelper(AssociatedObject).Handle;
            }
            // Unsubscribes so the handle is stored once, on the first load.
            AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
        }
    }
}
