/*
 * Declares one parameterless setup call, InitializeComponent, for implementers.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public interface IInitialize
    {
        void InitializeComponent();
    }
}
