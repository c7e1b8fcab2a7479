/*
 * View options for RECD. They keep a range fixed at 0 to 120 SPL, a two-curve visibility set with
 * curve 1 hidden on both ears, and an overlay selection. Changes to the overlay selection and to
 * curve visibility are forwarded through Notify with view notification ids. Most ICommonView
 * members are implemented explicitly with fixed values and setters that do nothing: DeltaView
 * true, OnTargetView false, Diotic presentation, no signal spectrum, Curves mode and a linear
 * scale. Callers that use the interface therefore cannot change these values.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using ViewMode = BriteMex.Plugin.Rem.Types.ViewMode;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>
    /// RECD Specific ViewOptions
    /// </summary>
    [Serializable]
    [XmlRoot(Namespace = "BriteMex.Plugin.Rem.Data.Configuration")]
    public class RecdView : RemBaseOptions<ViewOptionsNotificationID>, IRecdView
    {
        // ---------------------------------------------------------------------------------------
        //        Private constant fields
        // ---------------------------------------------------------------------------------------

        private const int numberOfCurves = 2;
        /// <summary>
        /// It is assigned again in the constructor, and only the constructor's instance gets the
        /// change handler.
        /// </summary>
        private RecdOverlaySelection currentOverlaySelection = new RecdOverlaySelection();
        private Range range = new Range();
        /// <summary>
        /// Sized from numberOfCurves, so each ear has curves 0 and 1.
        /// </summary>
        private Visibility curveVisibility = new Visibility(numberOfCurves);

        public RecdView()
            : base(ViewOptionsNotificationID.Unspecified)
        {
            /* Set range to default value */
            this.range.SplRange = ViewRange.SPLRange0to120;
            this.currentOverlaySelection = new RecdOverlaySelection();
            this.currentOverlaySelection.OptionsChangedId += new System.EventHandler<BriteMex.Plugin.EventArgsId<Overlay>>(  this.currentRecdOverlaySelection_OptionsChangedId );
          
            // Curve 1 starts hidden on both ears. Curve 0 keeps whatever Visibility sets by
            // default.
            curveVisibility[ Ear.Left  ][ 1 ] = false;
            curveVisibility[ Ear.Right ][ 1 ] = false;
            curveVisibility.OptionsChangedId += new EventHandler<EventArgsId<ViewOptionsNotificationID>>(CurveVisibility_OptionsChangedId);
        }

        private void CurveVisibility_OptionsChangedId(object sender, EventArgsId<ViewOptionsNotificationID> e)
        {
            // Passes on the incoming notification id unchanged, with the whole CurveVisibility
            // object as the payload.
            Notify(new EventArgsId<ViewOptionsNotificationID>(e.Id, CurveVisibility));
        }

        [TypeConverter(typeof(ExpandableObjectConverter<RecdOverlaySelection, Overlay>))]
        [GlobalizedPropertyAttribute("RecdOverlaySelection", Table = "BriteMex.Plugin.Rem.Data.Configuration.ViewOptions")]
        public RecdOverlaySelection RecdOverlaySelection
        {
            get { return currentOverlaySelection; }
            // Copies the value into the existing selection instead of replacing it, so the change
            // handler attached in the constructor stays attached.
            set { currentOverlaySelection.Initialize(value); }
        }

        #region ICommonView Members

        /// <summary>
        /// Hides the Range property and always sets it to  SPLRange0to120
        /// </summary>
        Range ICommonView.Range
        {
            get { return this.range; }
            set { /* Do nothing*/}
        }

        [XmlIgnore]
        [Browsable(false)]
        public Visibility CurveVisibility
        {
            get { return this.curveVisibility; }
            set { this.curveVisibility = value; }
        }
       
        /// <summary>
        /// Create a new object with identical values
        /// </summary>
        /// <returns>Cloned object</returns>
        public override object Clone()
        {
            return Clone(this);
        }

        #endregion

        private void currentRecdOverlaySelection_OptionsChangedId(object sender, EventArgsId<Overlay> e)
        {
            // Any overlay change is reported under the single OverlaySelection id, whatever
            // Overlay id the event carried.
            this.Notify( ViewOptionsNotificationID.OverlaySelection, this.currentOverlaySelection );
        }

        #region IRecdView Members

        /// <summary>
        /// Always reports true, and assignments are dropped, so a RECD view is always a delta view.
        /// </summary>
        bool ICommonView.DeltaView
        {
            get
            {
                return true;
            }
            set
            {
                 
            }
        }

        bool ICommonView.OnTargetView
        {
            get
            {
                return false;
            }
            set
            {
                
            }
        }

        Aurality ICommonView.PresentationMode
        {
            get
            {
                return Aurality.Diotic;
            }
            set
            {
                
            }
        }

        bool ICommonView.ShowSignalSpectrum
        {
            get
            {
                return false;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// RECD view ignores ear selection changes.
        /// </summary>
        void ICommonView.ViewEarSelectionChanged(EarStates dummy)
        {
           
        }

        ViewMode ICommonView.ViewMode
        {
            get
            {
                return ViewMode.Curves;
            }
            set
            {
                 
            }
        }

        GraphType ICommonView.ViewModeScale
        {
            get
            {
                return GraphType.Linear; 
            }
            set
            {
                 
            }
        }

        #endregion

        /// <summary>
        /// Returns the same RecdOverlaySelection instance as the public property, seen through the
        /// IRemOverlaySelection interface.
        /// </summary>
        IRemOverlaySelection IViewBase.CurrentOverlaySelection
        {
            get { return currentOverlaySelection; }
        }
    }
}
