/*
 * Read model for the Recd view settings, exposed as both IRecdConfiguration and
 * IConfiguration<ViewSettingsCategory>. Its properties change only through its Process overloads.
 * Overlay, fitting mode, base curve colour and curve style each come from one event type. Any
 * other event reaches the empty general overload and changes nothing.
 */
using System;
using System.Windows.Media;
using IxbeVel.Pmm.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using IxbeVel.Pmm.RecdConfigurationModel.Interface;
using IxbeVel.Pmm.RecdConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Pmm.RecdConfigurationModel
{
    public class RecdConfigurationReadModel :
        IRecdConfiguration,
        IConfiguration<ViewSettingsCategory>,
        IQueryModel<IEvent<RecdConfigurationId>>,
        IQueryModel<RecdConfigurationDataUpdatedEvent>,
        IQueryModel<FittingModeUpdatedEvent<RecdConfigurationId>>,
        IQueryModel<CurveColorChangedEvent<RecdConfigurationId>>,
        IQueryModel<CurveStyleChangedEvent<RecdConfigurationId>>

    {
        public RecdConfigurationId Id { get; private set; }
        public RecdOverlayConfiguration OverlayConfiguration { get; private set; }
        /// <summary>
        /// These nullable values stay null until their first matching event arrives.
        /// </summary>
        public FittingMode? FittingMode { get; private set; }
        public Color? CurveColor { get; private set; }
        public bool CurveVisibility { get; private set; }
        public CurveStyle? CurveStyle { get; private set; }

        public RecdConfigurationReadModel(RecdConfigurationId id)
        {
            Id = id;
        }

        public void Process(IEvent<RecdConfigurationId> ev)
        {
        }

        public void Process(CurveColorChangedEvent<RecdConfigurationId> ev)
        {
            // Only the colour stored under Curves.Base is kept; colours for any other curves in
            // the event are not stored.
            CurveColor = ev.CurveColors[Curves.Base];
        }

        /// <summary>
        /// Reset is not supported and throws NotSupportedException.
        /// </summary>
        public void Reset()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A null overlay, as pushed when RecdConfigurationModel sets up this read model, leaves
        /// OverlayConfiguration null.
        /// </summary>
        public void Process(RecdConfigurationDataUpdatedEvent ev)
        {
            OverlayConfiguration = ev.Overlay;
        }

        public void Process(FittingModeUpdatedEvent<RecdConfigurationId> ev)
        {
            FittingMode = ev.FittingMode;
        }

        public void Process(CurveStyleChangedEvent<RecdConfigurationId> ev)
        {
            CurveStyle = ev.CurveStyle;
        }
    }
}
