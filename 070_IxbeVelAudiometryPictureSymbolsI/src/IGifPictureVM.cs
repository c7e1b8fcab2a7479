/*
 * Describes a GIF picture view model with a read-only id, a settable size and change
 * notifications.
 */
using System.ComponentModel;

namespace IxbeVel.Audiometry.PictureSymbols.Interface
{
    public interface IGifPictureVM : INotifyPropertyChanged
    {
        string PictureId { get; }

        double Width { get; set; }
        double Height { get; set; }
    }
}
