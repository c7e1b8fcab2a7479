namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;

    using BriteMex.Plugin.Rem.DataTypes;

    /// <summary>Descriptor for the switches that control which test tabs are shown in Rem</summary>
    public interface IRemTestTabs : IBaseOptions, ICloneable
    {
        /// <summary>Gets or sets a value indicating whether the Reur tab shall be shown.</summary>
        bool ShowReur { get; set; }

        /// <summary>Gets or sets a value indicating whether the Reor tab shall be shown.</summary>
        bool ShowReor { get; set; }

        /// <summary>Gets or sets a value indicating whether the Rear tab shall be shown.</summary>
        bool ShowRear { get; set; }

        /// <summary>Gets or sets a value indicating whether the noise reduction tab shall be shown.</summary>
        bool ShowNoiseReduction { get; set; }

        /// <summary>Gets or sets a value indicating whether the free style tab shall be shown.</summary>
        bool ShowFreeStyle { get; set; }

        /// <summary>Gets or sets a value indicating whether the Recd tab shall be shown.</summary>
        bool ShowRecd { get; set; }
    }
}
