/*
 * Declares a lookup that turns a picture id into a GIF picture view model.
 */
using Jalvetro.Framework.DI.Interface.Register;

namespace IxbeVel.Audiometry.PictureSymbols.Interface
{
    public interface IGifPictureProvider : IDependency
    {
        IGifPictureVM GetGifPictureVm(string pictureId);
    }
}
