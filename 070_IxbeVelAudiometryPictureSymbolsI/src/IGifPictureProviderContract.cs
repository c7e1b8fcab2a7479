/*
 * Abstract stub implementing the provider interface, excluded from code coverage.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxbeVel.Audiometry.PictureSymbols.Interface
{
    [ExcludeFromCodeCoverage]
    internal abstract class IGifPictureProviderContract : IGifPictureProvider
    {
        public IGifPictureVM GetGifPictureVm(string pictureId)
        {
            // Returns null for any id, since the id is never read.
            return default;
        }
    }
}
