/*
 * A view model built on the MVVM Light base class, holding no state or behavior.
 */
namespace Jaltatec.Bootstrapper.BootStapConfiguration
{
    using GalaSoft.MvvmLight;

    public class SelectModelViewModel : ViewModelBase
    {
        public SelectModelViewModel()
        {
        }
        
    }
}
