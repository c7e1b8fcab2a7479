/*
 * Defines view settings for a delta display built from another common view. Initialize takes only
 * the range from the source, then forces delta mode, the line view and a linear scale. DeltaView
 * and OnTargetView are plain stored flags. Curve visibility is built for one curve, and the
 * overlay selection is a fixed instance exposed only through a getter.
 */
using System;
using System.Xml.Serialization;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.Plugin.Rem.DataTypes;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin.Shared.Vsm.Data;
using NorsaVel.BinarySerializer;
using BriteMex.LoudnessScaling.DataUtil;
using BriteMex.Plugin;
using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Shared.Vsm.Data.Configuration;
using BriteMex.Plugin.Rem.Data.FittingDetails_200_2;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
    public class DeltaViewSettings : CommonView
    {
        /// <summary>
        /// The constructor argument is a curve count, the same argument RecdView passes as
        /// numberOfCurves. Here it is one.
        /// </summary>
        private Visibility curveVisibility = new Visibility(1);
        OverlaySelectionBase currentOverlaySelection = new OverlaySelectionBase();

        /// <summary>
        /// No other value is read from source. Every other setting keeps its own value or is
        /// overwritten below. A null source throws at the first line.
        /// </summary>
        public void Initialize(ICommonView source)
        {
            this.Range = source.Range;
            
            /* Set the Delta view options */
            this.DeltaView = true;
            this.ViewMode = BriteMex.Plugin.Rem.Types.ViewMode.Lines;
            this.ViewModeScale = GraphType.Linear;
        }

        #region ICloneable Members
        public override object Clone()
        {
            return Clone(this);
        }
        #endregion

        #region ICommonView Members

        public override bool DeltaView
        {
            get;
            set;
        }

        public override bool OnTargetView
        {
            get;
            set;
        }

        public override Visibility CurveVisibility
        {
            get { return curveVisibility; }
            set { curveVisibility = value; }
        }

        public override OverlaySelectionBase CurrentOverlaySelection
        {
            // There is no setter, so the overlay selection created at construction stays for the
            // object's lifetime.
            get { return currentOverlaySelection; }
        }

        #endregion
    }
}
