/*
 * Keeps the latest DP-gram display settings by applying events. Each typed Process handler
 * overwrites one property with the value its event carries, so each property reflects the last
 * event of its kind that was processed. Curve colours and visibility are stored through Clone() or
 * as null, while the other values are assigned directly. The file also holds a selection that
 * shows every curve and highlights none, and CurveDetails, which identifies a stored curve by its
 * index and timestamp.
 */
using System;
using IxbeVel.Oae.DpGramConfigurationModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Oae.DpGramConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.Logger.Interface;
using IxbeVel.Oae.Interface;

namespace IxbeVel.Oae.DpGramConfigurationModel
{
    public class DpGramConfigurationReadModel : IDpGramConfiguration,
        IConfiguration<ViewSettingsCategory>,
        IQueryModel<IEvent<DpGramConfigurationId>>,
        IQueryModel<DpGraphPlotPositionUpdatedEvent>,
        IQueryModel<DpGraphNormativeDataUpdatedEvent>,
        IQueryModel<DpGraphOverlayDataUpdatedEvent>,
        IQueryModel<DpCurveColorChangedEvent>,
        IQueryModel<DpGraphDisplayDpUpdatedEvent>,
        IQueryModel<DpCurveVisibilityChangedEvent>,
         IQueryModel<DpHistoricCurveSelectionChangedEvent>
    {
        /// <summary>
        /// Set only by the constructor; the handlers never change it.
        /// </summary>
        public DpGramConfigurationId Id { get; private set; }
        /// <summary>
        /// This is a nullable value, so it stays null until a plot-position event has been
        /// processed.
        /// </summary>
        public DpPlotPosition? DpPlotPosition { get; set; }
        public OverlayConfiguration OverlayConfiguration { get; set; }
        public NormativeData NormativeDataConfiguration { get; set; }
        /// <summary>
        /// The private setter means only colour-change events can replace this, and they store
        /// either a clone or null.
        /// </summary>
        public IDpCurveColors CurveColors { get; private set; }
        public IDpCurveVisibility CurveVisibilityLeft { get; private set; }
        public IDpCurveVisibility CurveVisibilityRight { get; private set; }
        public DisplayDp? DisplayDp { get; set; }
        public IDpGramCurveSelection CurveSelection { get; set; }

        public DpGramConfigurationReadModel(DpGramConfigurationId id,
            ILogger logger)
        {
            Id = id;
        }

        /// <summary>
        /// Reset keeps every property as it is, so the values from earlier events remain.
        /// </summary>
        public void Reset()
        {
        }

        /// <summary>
        /// Events that only match the generic interface leave the model unchanged.
        /// </summary>
        public void Process(IEvent<DpGramConfigurationId> ev)
        {
        }

        public void Process(DpGraphPlotPositionUpdatedEvent ev)
        {
            DpPlotPosition = ev.PlotPosition;
        }

        public void Process(DpGraphNormativeDataUpdatedEvent ev)
        {
            NormativeDataConfiguration = ev.NormativeData;
        }

        public void Process(DpGraphOverlayDataUpdatedEvent ev)
        {
            OverlayConfiguration = ev.OverlayConfiguration;
        }

        public void Process(DpCurveColorChangedEvent ev)
        {
            // A null in the event stays null. Otherwise the model keeps the object returned by
            // Clone() instead of the event's own reference.
            CurveColors = (ev.CurveColors == null) ? null : (IDpCurveColors) ev.CurveColors.Clone();
        }

        public void Process(DpGraphDisplayDpUpdatedEvent ev)
        {
            DisplayDp = ev.DisplayDp;
        }

        public void Process(DpCurveVisibilityChangedEvent ev)
        {
            // Each ear is cloned or nulled on its own, so one side can be null while the other
            // holds settings.
            CurveVisibilityLeft = (ev.CurveVisibilityLeft == null) ? null : (IDpCurveVisibility)ev.CurveVisibilityLeft.Clone();
            CurveVisibilityRight = (ev.CurveVisibilityRight == null) ? null : (IDpCurveVisibility)ev.CurveVisibilityRight.Clone();
        }

        public void Process(DpHistoricCurveSelectionChangedEvent ev)
        {
            // Unlike colours and visibility, the selection is stored by reference without cloning.
            CurveSelection = ev.CurveSelection;
        }
    }

    /// <summary>
    /// The answers here ignore the ear, curve index and timestamp, so this class holds no state.
    /// </summary>
    public class DpGramDefaultCurveSelection : IDpGramCurveSelection
    {
        /// <summary>
        /// The default is to present all the curves
        /// </summary>
        public bool ShowCurve(Ear ear, int curveIx, DateTime timeStamp)
        {
            return true;
        }

        /// <summary>
        /// By default, none of the curves are highlighted
        /// </summary>
        public bool IsHighlightedCurve(Ear ear, int curveIx, DateTime timestamp)
        {
            return false;
        }
    }

    /// <summary>
    /// Used to identify a stored curve
    /// </summary>
    public class CurveDetails : IEquatable<CurveDetails>
    {
        public int CurveIndex { get; private set; }
        public DateTime TimeStamp { get; private set; }

        public CurveDetails(int curveIndex, DateTime timeStamp)
        {
            CurveIndex = curveIndex;
            TimeStamp = timeStamp;
        }

        public bool Equals(CurveDetails other)
        {
            // Two details are equal only when both the index and the timestamp match exactly, and
            // null never matches. For example, (2, t) equals (2, t) but not (3, t).
            if (other != null && other.CurveIndex == CurveIndex && other.TimeStamp == TimeStamp)
            {
                return true;
            }
            return false;
        }
    }
}
