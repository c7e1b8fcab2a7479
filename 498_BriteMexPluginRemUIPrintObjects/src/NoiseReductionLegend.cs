/*
 * Draws one legend element of a printed noise-reduction graph, picked by the Key attribute: a
 * colour swatch for one curve, a snapshot image split between a curve's colour and the next
 * curve's colour, or a vertical Y-axis caption. SetValue reads CurveIndex and Key from the
 * attribute array, and DrawGraph later switches on that key, so the attributes must be set before
 * painting. Curve colours come from the RemView in ViewOptions. Curve visibility and scale mode
 * come from a NoiseReductionView that is supplied through IViewOptionEx.ViewOptions or created
 * empty on first use.
 */
using System.Windows.Forms;
using System.Drawing;

using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.UI.PrintObjects
{
    internal class NoiseReductionLegend : REMBaseGraph, IViewOptionEx
    {
        /// <summary>
        /// Starts at -1 and is replaced when SetValue runs.
        /// </summary>
        private int curveIndex = -1;
        /// <summary>
        /// Holds the enum's first value, Legendcolor, until SetValue sets it from the Key
        /// attribute.
        /// </summary>
        private ValueKeys vkey;
        private NoiseReductionView noiseReductionViewOptions;

        public int CurveIndex { get { return curveIndex; } set { curveIndex = value; } }

        protected override void DrawGraph(PaintEventArgs e)
        {
            RemView remViewOption = null;
            // Both colour cases need the RemView, so when ViewOptions is any other type they draw
            // nothing.
            if (ViewOptions is RemView)
            {
                remViewOption = (ViewOptions as RemView);
            }
            switch (vkey)
            {
                case ValueKeys.Legendcolor:
                    // Fills a fixed 20 by 20 swatch, and only when the curve is switched on for
                    // the selected ear.
                    if (remViewOption != null && SelectedCurves(NoiseReductionViewOptions.CurveVisibility,curveIndex))
                    {
						Color color = remViewOption.CurveColors.GetColor(Rem.Data.StateStore.TestType.MeasureWithOutNoiseReduction, curveIndex);
                        e.Graphics.FillRectangle(new SolidBrush(color), new Rectangle(0, 0, 20, 20));
                    }
                    break;
				case ValueKeys.Snapshot:
					if (remViewOption != null && SelectedCurves(NoiseReductionViewOptions.CurveVisibility, curveIndex))
					{
						Color color = remViewOption.CurveColors.GetColor(Rem.Data.StateStore.TestType.MeasureWithOutNoiseReduction, curveIndex);
						// The right half uses the colour of the following index, e.g. curve 2
						// fills the left half and curve 3 fills the right half.
						Color color2 = remViewOption.CurveColors.GetColor(Rem.Data.StateStore.TestType.MeasureWithOutNoiseReduction, curveIndex+1);
						Graphics g = e.Graphics;
						Image currentImage = BriteMex.Plugin.Rem.Utility.SnapshotImage.GetSnapshotImage(color, false);
						Image refImage = BriteMex.Plugin.Rem.Utility.SnapshotImage.GetSnapshotImage(color2, false);

						// Each image gets half the clip width, e.g. a 61-pixel clip gives two
						// 30-pixel halves, because integer division drops the odd pixel.
						g.DrawImage(currentImage, 0, 0, e.ClipRectangle.Width / 2, e.ClipRectangle.Height);
						g.DrawImage(refImage, e.ClipRectangle.Width / 2, 0, e.ClipRectangle.Width / 2, e.ClipRectangle.Height);
					}
					break;
                case ValueKeys.YaxeText:
                    Graphics gg = e.Graphics;
                    string text;
                     Size size33 = new Size(e.ClipRectangle.Width, e.ClipRectangle.Height);
                     // The FittingLin scale mode picks strYAxeHLText, and every other mode picks
                     // strYAxeSplText.
                     if (NoiseReductionViewOptions.ViewModeScale == Shared.Vsm.Types.GraphType.FittingLin)
                        text = StringResource.strYAxeHLText;
                     else
                         text = StringResource.strYAxeSplText;

                    GuiTools.VerticalTextImage.DrawVerticalText(gg, size33, text);
                    break;
                default:
                    return;
            }
        }

        protected override void SetValue(string[,] attributes)
        {
            base.SetValue(attributes);
            // The TryParse result is ignored, so a missing or unparsable CurveIndex becomes 0.
            int.TryParse(Utility.GetAttribute("CurveIndex", attributes), out this.curveIndex);
            string key = Utility.GetAttribute("Key", attributes);
            vkey = Utility.GetEnum<ValueKeys>(key);
        }

        #region IViewOptionEx Members
		/// <summary>
		/// OptionTypes returns this as the one view option type this legend asks for.
		/// </summary>
		string[] optionTypes = new string[] { "BriteMex.Plugin.Rem.NoiseReduction" };
		
        private enum ValueKeys
        {
            Legendcolor,
			Snapshot,
            YaxeText,
        }

		public override string OptionsType
		{
			get
			{
				return "BriteMex.Plugin.Rem.RemPlugin";
			}
		}
       
        protected internal override object CreateDefault()
        {
            return new RemView();
        }

        /// <summary>
        /// Creates an empty NoiseReductionView on first read, so this getter never returns null.
        /// </summary>
        NoiseReductionView NoiseReductionViewOptions
        {
            get
            {
                if (noiseReductionViewOptions == null)
                {
                    noiseReductionViewOptions = new NoiseReductionView();
                }
                return noiseReductionViewOptions;
            }
        }

       
        /// <summary>
        /// Only a Left or Right selection can show a curve, and any other ear state returns false.
        /// Otherwise the result is the visibility flag stored for that ear and curve index.
        /// </summary>
        private bool SelectedCurves(BriteMex.Plugin.Rem.Data.Configuration.Visibility visibility,int curveIndex)
        {
            Ear ear;
            if (SelectedEar == EarStates.Left)
            {
                ear = Rem.DataTypes.Ear.Left;
            }
            else if (SelectedEar == EarStates.Right)
            {
                ear = Rem.DataTypes.Ear.Right;
            }
            else
            {
                return false;
            }

            if (visibility[ear][curveIndex] == true)
            {
                return true;
            }

            return false;
        }
        #endregion
        #region IViewOptionEx メンバ

        public string[] OptionTypes
        {
            get { return optionTypes; }
        }

        #endregion

        #region IViewOptionEx メンバ
		object[] IViewOptionEx.ViewOptions
		{
			get
			{
				// Returns the backing field rather than the lazy property, so the entry is null
				// until a value is set or the property has been read.
				return new object[] { noiseReductionViewOptions };
			}
			set
			{
				// A null first entry resets the field to an empty NoiseReductionView. Any other
				// entry must be a NoiseReductionView, or the cast throws.
				if (value[0] == null)
				{
					noiseReductionViewOptions = new NoiseReductionView();
				}
				else
				{
					noiseReductionViewOptions = (NoiseReductionView)value[0];
				}
			}
		}

		#endregion
    }
}
