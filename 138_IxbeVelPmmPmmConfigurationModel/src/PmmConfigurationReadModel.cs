/*
 * Keeps the current curve colors and the left and right curve visibility for the configuration id
 * it was built with. The Process overloads for the color-changed and visibility-changed events
 * update this state. Every property has a private setter, so the state changes only through these
 * handlers and the constructor. The curve properties stay null until an event sets them.
 */
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;

namespace IxbeVel.Pmm.PmmConfigurationModel
{
    public class PmmConfigurationReadModel : IPmmConfiguration,
                                            IQueryModel<CurveColorChangedEvent<PmmConfigurationId>>,
                                            IQueryModel<CurveVisibilityChangedEvent<PmmConfigurationId>>,
                                            IQueryModel<IEvent<PmmConfigurationId>>
    {
        public PmmConfigurationId Id
        {
            get;
            private set;
        }

        public ICurveColors CurveColors
        {
            get;
            private set;
        }

        public ICurveVisibility CurveVisibilityLeft
        {
            get;
            private set;
        }

        public ICurveVisibility CurveVisibilityRight
        {
            get;
            private set;
        }


        /// <summary>
        /// Both branches end with CurveColors equal to ev.CurveColors, so a null value in the event
        /// clears the stored colors.
        /// </summary>
        public void Process(CurveColorChangedEvent<PmmConfigurationId> ev)
        {
            if (ev.CurveColors == null)
            {
                CurveColors = null;
                return;
            }
            
            CurveColors = ev.CurveColors;
        }

        public void Reset()
        {
            
        }

        /// <summary>
        /// Each side is updated on its own and takes the event's value. For example, an event with
        /// left set and right null leaves CurveVisibilityLeft set and CurveVisibilityRight cleared.
        /// </summary>
        public void Process(CurveVisibilityChangedEvent<PmmConfigurationId> ev)
        {
            if (ev.CurveVisibilityLeft == null)
            {
                CurveVisibilityLeft = null;
                
            }
            else
            {
                CurveVisibilityLeft = ev.CurveVisibilityLeft;
            }
            
            if (ev.CurveVisibilityRight == null)
            {
                CurveVisibilityRight = null;
                return;
            }
            CurveVisibilityRight = ev.CurveVisibilityRight;
        }

        public void Process(IEvent<PmmConfigurationId> ev)
        {

        }

        public PmmConfigurationReadModel(PmmConfigurationId id, ILogger logger)
        {
            // Id is set here and never changes afterward.
            Id = id;
        }
    }
}
