namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData
{
    using System.Collections.Generic;

    using Jalvetro.Framework.DI.Interface.Register;

    /// <summary>
    /// Provides normative data options.
    /// </summary>
    public interface ISpeechNormativeDataProvider : IGlobalSingletonDependency
    {
        /// <summary>
        /// Gets a collection of options for loading speech normative data.
        /// </summary>
        List<SpeechNormativeData> GetNormDataOptions();
    }
}
