namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using System;

    using BriteMex.Plugin.Rem.DataTypes;
    using BriteMex.Plugin.Rem.Data.StateStore;
    using static BriteMex.Plugin.Rem.Types;
    using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
    using BriteMex.Plugin.Shared.Vsm.Types;

    /// <summary>descriptor of an IViewBase instance that have a tightly knit relationship with the DualGraphView and its mechanism</summary>
    public interface ICommonView : IViewBase, ICloneable
    {
        /// <summary>Gets or sets which curves to show</summary>
        Visibility CurveVisibility { get; set; }

        /// <summary>Gets or sets the value indicating whether or not to overlay the raw Measured curve over the target curve (noise reduction cases only)</summary>
        bool DeltaView { get; set; }

        /// <summary>Gets or sets the value indicating whether or not to overlay the predicted resulting curve over the target (noise reduction cases only)</summary>
        bool OnTargetView { get; set; }

        /// <summary>Gets or sets the component presentation mode. Corresponds to SPL / HL selection.</summary>
        Aurality PresentationMode { get; set; }

        /// <summary>Gets or sets the component range. Descriptor pair to VerticalSpan</summary>
        Range Range { get; set; }

        /// <summary>Gets or sets a value indicating whether the live spectrum response to the input shall be shown over the speech mapping measurement results or not.</summary>
        /// <value><c>true</c> if the live spectrum overlay shall be shown; otherwise, <c>false</c>.</value>
        bool ShowSignalSpectrum { get; set; }

        /// <summary>Notify view of higher context change of the used audio ears (eg of primary view ear selection)</summary>
        void ViewEarSelectionChanged(EarStates viewEar);

        /// <summary>Gets or sets the speech mapping measuremnt mode.</summary>
        /// <value>The speech mapping measuremnt mode.</value>
        ViewMode ViewMode { get; set; }

        /// <summary>Gets or sets the speech mapping measuremnt scale.</summary>
        /// <value>The speech mapping measuremnt time weighting.</value>
        GraphType ViewModeScale { get; set; }
    }
}
