/*
 * Holds the current DP-IO view settings as properties rewritten by event handlers, one per setting
 * event type. Curve colours and curve visibility are stored as clones of the event payloads, while
 * the other settings keep the event's object or value directly. Generic events and Reset leave the
 * state unchanged.
 */
using System;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Oae.DpIoConfigurationModel.Interface;
using IxbeVel.Oae.DpIoConfigurationModel.Interface.Events;
using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
using IxbeVel.Oae.Interface;

namespace IxbeVel.Oae.DpIoConfigurationModel
{
    public class DpIoConfigurationReadModel :
        IDpIoConfiguration,
        IConfiguration<ViewSettingsCategory>,
        IQueryModel<
            IEvent<DpIoConfigurationId>>,
        IQueryModel<DpIoCurveColorUpdatedEvent>,
        IQueryModel<DpIoCurveVisibilityChangedEvent>,
        IQueryModel<DpIoDisplayDpUpdatedEvent>,
        IQueryModel<DpIoNormativeDataUpdatedEvent>,
        IQueryModel<DpIoOverlayConfigurationUpdatedEvent>,
        IQueryModel<DpIoSymbolTypeUpdatedEvent>,
        IQueryModel<DpIoGraphSettingsUpdatedEvent>,
        IQueryModel<DpIoHistoricCurveSelectionChangedEvent>
    {
        public DpIoConfigurationId Id { get; private set; }
        public IDpIoOverlayConfiguration OverlayConfiguration { get; private set; }
        public IDpIoNormativeData NormativeData { get; private set; }
        public IDpIoCurveColors CurveColors { get; private set; }
        public IDpIoCurveVisibility CurveVisibilityLeft { get; private set; }
        public IDpIoCurveVisibility CurveVisibilityRight { get; private set; }
        public DisplayDp? DisplayDp { get; private set; }
        public DpPointSymbolType? DpPointSymbolType { get; private set; }
        public IDpIoGraphSettings GraphSettings { get; private set; }
        /// <summary>
        /// Unlike the other settings, this has a public setter and can change without any event.
        /// </summary>
        public IDpIoCurveSelection CurveSelection { get; set; }

        public DpIoConfigurationReadModel(DpIoConfigurationId id)
        {
            Id = id;
        }

        /// <summary>
        /// Catch-all for events without a specific overload; it ignores them.
        /// </summary>
        public void Process(IEvent<DpIoConfigurationId> ev)
        {
        }

        public void Process(DpIoCurveColorUpdatedEvent ev)
        {
            // A null payload, as in the seed events, clears the colours instead of cloning.
            if (ev.CurveColors == null)
            {
                CurveColors = null;
                return;
            }

            // Cloning keeps later changes to the event's object out of this model; a payload not
            // implementing ICloneable makes the cast throw InvalidCastException.
            CurveColors = (IDpIoCurveColors)((ICloneable)ev.CurveColors).Clone();
        }

        public void Process(DpIoCurveVisibilityChangedEvent ev)
        {
            // Each side is handled on its own: a null clears only that side, and a non-null side
            // is cloned as with the colours.
            if (ev.CurveVisibilityLeft == null)
            {
                CurveVisibilityLeft = null;
            }
            else
            {
                CurveVisibilityLeft = (IDpIoCurveVisibility)((ICloneable)ev.CurveVisibilityLeft).Clone();
            }

            if (ev.CurveVisibilityRight == null)
            {
                CurveVisibilityRight = null;
                // This return only skips cloning a null right side; the left side has already been
                // set above.
                return;
            }

            CurveVisibilityRight = (IDpIoCurveVisibility)((ICloneable)ev.CurveVisibilityRight).Clone();
        }

        public void Process(DpIoDisplayDpUpdatedEvent ev)
        {
            DisplayDp = ev.DisplayDp;
        }

        public void Process(DpIoNormativeDataUpdatedEvent ev)
        {
            // From here on payloads are stored without cloning, so a mutable payload stays shared
            // with whoever built the event.
            NormativeData = ev.NormativeData;
        }

        public void Process(DpIoOverlayConfigurationUpdatedEvent ev)
        {
            OverlayConfiguration = ev.OverlayConfiguration;
        }

        public void Process(DpIoSymbolTypeUpdatedEvent ev)
        {
            DpPointSymbolType = ev.SymbolType;
        }

        public void Process(DpIoGraphSettingsUpdatedEvent ev)
        {
            GraphSettings = ev.GraphSettings;
        }

        public void Process(DpIoHistoricCurveSelectionChangedEvent ev)
        {
            CurveSelection = ev.CurveSelection;
        }

        /// <summary>
        /// Empty, so a reset keeps every current property value.
        /// </summary>
        public void Reset()
        {
        }
    }
}
