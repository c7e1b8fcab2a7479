using System;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// The <c>Tone View Mode</c> interface
    /// </summary>
    public interface IToneViewOptions : IBaseViewOptions, ICloneable
    {
        /// <summary>
        /// Gets or sets a value indicating whether the legend is displayed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if displayed; otherwise, <c>false</c>.
        /// </value>
        bool Legend { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the Masking assistant is to be active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [masking assistant]; otherwise, <c>false</c>.
        /// </value>
        bool MaskingAssistant { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the inter octave assitant is to be active.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [inter octave assistant]; otherwise, <c>false</c>.
        /// </value>
        bool InterOctaveAssistant { get; set; }
        /// <summary>
        /// Gets the overlay selection.
        /// </summary>
        /// <value>
        /// The overlay selection.
        /// </value>
        IOverlaySelection OverlaySelection { get; }
        /// <summary>
        /// Gets the special tests.
        /// </summary>
        /// <value>
        /// The special tests.
        /// </value>
        ISpecialTests SpecialTests { get; }
        /// <summary>
        /// Gets or sets the graph view mode.
        /// </summary>
        /// <value>
        /// The graph view mode.
        /// </value>
        GraphViewMode SplitView { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show masking level].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show masking level]; otherwise, <c>false</c>.
        /// </value>
        bool ShowMaskingLevel { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show overlays].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [show overlays]; otherwise, <c>false</c>.
        /// </value>
        bool ShowOverlays { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show reliability].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show reliability]; otherwise, <c>false</c>.
        /// </value>
        bool ShowReliability { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show cpt ama].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show cpt ama]; otherwise, <c>false</c>.
        /// </value>
        bool ShowCptAma { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show timer].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show timer]; otherwise, <c>false</c>.
        /// </value>
        bool ShowTimer { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show audiometric method].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show audiometric method]; otherwise, <c>false</c>.
        /// </value>
        bool ShowAudMethod { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [show compare].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [show compare]; otherwise, <c>false</c>.
        /// </value>
        bool ShowCompare { get; set; }
        /// <summary>
        /// Gets or sets the show frequency range.
        /// </summary>
        /// <value>
        /// The show frequency range.
        /// </value>
        FrequencyRange FrequencyRange { get; set; }

        /// <summary>
        /// Controls whether the PTA and SII values are shown with the tone results. Like the other
        /// Show flags, it changes only the display and not what is measured or stored.
        /// </summary>
        bool ShowPTA_SII { get; set; }

        /// <summary>
        /// Sets where the masking table is drawn relative to the graph. Together with
        /// ShowMaskingLevel and MaskingAssistant it shapes how masking is presented, so changes to
        /// one should be checked against the others.
        /// </summary>
        MaskingTablePlacement MaskingTablePlacement { get; set; }

        /// <summary>
        /// Unlike the other object-valued members here, which are get-only, this selection has a
        /// setter, so the whole instance can be replaced. Code holding a reference to the previous
        /// instance will not see the new one. It is separate from ShowCompare, which only turns the
        /// compare display on or off; this member holds what is compared.
        /// </summary>
        ICompareSelect CompareSelect { get; set; }
    }
}
