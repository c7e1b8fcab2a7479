/*
 * Combines modality, UI, printing, configuration, view-option and measurement-settings contracts,
 * adding TestModality and KernelConnectRequested.
 */
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud
{
    public interface IAudTestModality : ITestModality, ITestModalityUI, IPrintable, IConfigurable, IViewOptions, BriteMex.Plugin.IMeasurementSettings
    {
        TM TestModality { get; }
        void KernelConnectRequested();
    }
}
