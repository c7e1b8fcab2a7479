/*
 * Abstract stub implementing the picture view model interface explicitly, so its members are
 * reachable only through that interface. It is excluded from code coverage.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Audiometry.PictureSymbols.Interface
{
    [ExcludeFromCodeCoverage]
    internal abstract class IGifPictureVMContract : IGifPictureVM
    {
        /// <summary>
        /// Empty accessors drop every handler, so no PropertyChanged event is ever raised.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add { } remove { } }
        string IGifPictureVM.PictureId => default;
        /// <summary>
        /// Setters discard the value, and getters always return zero.
        /// </summary>
        double IGifPictureVM.Width { get => default; set { } }
        double IGifPictureVM.Height { get => default; set { } }
    }
}
