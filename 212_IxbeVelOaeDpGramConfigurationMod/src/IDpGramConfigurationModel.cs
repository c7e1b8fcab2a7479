namespace IxbeVel.Oae.DpGramConfigurationModel.Interface
{
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
    using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
    using Jalvetro.Framework.DI.Interface.Register;

    /// <summary>
    /// Six curve slots; the numbering of the values follows the declaration order.
    /// </summary>
    public enum DpCurve
    {
        Curve1,
        Curve2,
        Curve3,
        Curve4,
        Curve5,
        Curve6,

        // the names other parts of the suite use for the same six curves, in the same order
        Dp1 = Curve1, Dp2 = Curve2, Dp3 = Curve3, Dp4 = Curve4, Dp5 = Curve5, Dp6 = Curve6,
        Alpha = Curve1, Beta = Curve2, Gamma = Curve3, Delta = Curve4, DpLeft = Curve5, DpRight = Curve6
    }

    public enum DisplayDp
    {
        Dp1,
        Dp2,
        // Names the OAE external reporting configuration (228) uses (aliases where the meaning is shown, else codes from 45056 up)
        AdpCdp = 45056, F1 = 45057, Ip1Ip2 = 45058, ModuleDefault = 45059,
        // Names the OAE DP presentation (343) uses (codes from 45060 up where no member)
        DP1 = Dp1, DP2 = Dp2, Both = 45060,
    }

    /// <summary>
    /// The quantity the chart is plotted against; F1 is the default value of this enum.
    /// </summary>
    public enum DpPlotPosition
    {
        F1,
        F2,
        DP,
        GM,
        // Names the OAE external reporting configuration (228) uses (aliases where the meaning is shown, else codes from 45056 up)
        TopLeft = 45056, BottomLeft = 45057, TopRight = 45058, BottomRight = 45059,
        // Names the OAE DP presentation (343) uses: DP and geometric-mean positions; the others have no member (codes from 45060 up)
        Dp = DP, Gm = GM, GeoMean = GM, Geometric = GM, F2F1Diff = 45060, NonAligned = 45061,
        Bottom = 45062,
    }

    /// <summary>
    /// Interface to generate the DP Gram Configuration Model.
    /// </summary>
    public interface IDpGramConfigurationModel : IConfigurationModel<ViewSettingsCategory>, ICommandModel<ConfigurationModelId, IDomainCommand<ConfigurationModelId>>, ICompositionDependency
    {
        IDpGramConfiguration DpGramConfiguration { get; }

        IDpGramSymbolConfiguration SymbolConfiguration { get; }
    }

    public interface IDpGramCurveSelection
    {
        /// <summary>
        /// Reports whether a curve should be shown; a curve is identified by ear, curve index and
        /// time stamp together.
        /// </summary>
        bool ShowCurve(IxbeVel.Oae.Interface.Ear ear, int curveIx, System.DateTime timeStamp);

        /// <summary>
        /// Uses the same ear, index and time stamp key as ShowCurve.
        /// </summary>
        bool IsHighlightedCurve(IxbeVel.Oae.Interface.Ear ear, int curveIx, System.DateTime timeStamp);
    }
}
