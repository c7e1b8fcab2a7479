/*
 * Hands each requested picture id to a newly built GifPictureVM; nothing is cached, so two calls
 * with the same id give separate view models.
 */
using System;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.PictureSymbols.Interface;

namespace IxbeVel.Audiometry.PictureSymbols
{
    using INTERFACE=IGifPictureProvider;

    [RegisterType(typeof(INTERFACE))]
    [RegisterResource("Resources.xaml")]

    public class GifPictureProvider : IGifPictureProvider, IDependency
    {
        public IGifPictureVM GetGifPictureVm(String pictureId)
        {
            return (new GifPictureVM(pictureId));
        }
    }
}
