/*
 * Draws one piece of a legend for REM curves, chosen by a "Key" attribute: either a colored swatch
 * for one curve or the vertical Y-axis caption. SetValue reads the curve index and key from
 * configuration attributes, and DrawGraph then paints based on them. Curve colors come from the
 * RemView in ViewOptions, while visibility and scale mode come from the RearView set through
 * IViewOptionEx.ViewOptions.
 */
using System.Windows.Forms;
using System.Drawing;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Shared.Vsm.Types;
using BriteMex.GuiTools;

namespace BriteMex.Plugin.Rem.UI.PrintObjects
{
	public class AidedLegend : REMBaseGraph, IViewOptionEx
	{
		#region Private
		private int curveIndex = -1;
		private ValueKeys vkey;
        private RearView rearViewOptions;

        public int CurveIndex
        {
            get { return curveIndex; }
            set { curveIndex = value; }
        }

        #endregion   


        #region Protected
        /// <summary>
        /// called when PaintEventArgs occured
        /// </summary>
        protected override void DrawGraph(PaintEventArgs e)
		{
            RemView rearView = null;
            if (this.ViewOptions is RemView)
            {
                rearView = ViewOptions as RemView;
            }

			switch (vkey)
			{
                    // paint the color label
				case ValueKeys.Legendcolor:
					// The swatch is painted only when a RemView is present and the curve is
					// visible for the selected ear; otherwise the control stays blank.
					if ((rearView != null) &&this.SelectedCurves(this.rearViewOptions.CurveVisibility, curveIndex))
					{
						Color color = rearView.CurveColors.GetColor(TestType.Rem, curveIndex);
						// A fixed 20 by 20 square at the top-left corner.
						e.Graphics.FillRectangle(new SolidBrush(color), new Rectangle(0, 0, 20, 20));	
					}
					break;
				
                    case ValueKeys.YaxeText:
					Size size = new Size(e.ClipRectangle.Width, e.ClipRectangle.Height);
					string text;
					// HL scale mode gets its own caption, and every other scale mode uses the SPL
					// caption.
					if (((ICommonView)this.rearViewOptions).ViewModeScale == GraphType.HL)
					{
						text = StringResource.strYAxeHLText;
					}
					else
					{
						text = StringResource.strYAxeSplText;
					}
					VerticalTextImage.DrawVerticalText(e.Graphics, size, text);
					break;
			}
		}
	
		/// <summary>
		/// check configuration attribut
		/// </summary>
		protected override void SetValue(string [ ,] attributes)
		{
			base.SetValue(attributes);
            // If the attribute is missing or not a number, TryParse sets curveIndex to 0, so curve
            // 0 is used rather than the initial -1.
            int.TryParse(Utility.GetAttribute("CurveIndex", attributes), out curveIndex);
			this.vkey = Utility.GetEnum<ValueKeys>(Utility.GetAttribute("Key", attributes));
		}

		private bool SelectedCurves(BriteMex.Plugin.Rem.Data.Configuration.Visibility visibility, int curveIndex)
		{
			BriteMex.Plugin.Rem.DataTypes.Ear e;

			// Only a right or left ear selection maps to a visibility entry; any other state
			// counts as not selected.
			if (this.SelectedEar== EarStates.Right)
			{
				e =  BriteMex.Plugin.Rem.DataTypes.Ear.Right;
			}
			else if(this.SelectedEar== EarStates.Left)
			{
				e= BriteMex.Plugin.Rem.DataTypes.Ear.Left;
			}
			else
			{
				return false;
			}

			if (visibility[e][curveIndex])
			{
				return true;
			}

			return false;
		}
	#endregion
	
		#region IViewOption メンバ
		string[] optionTypes = { "BriteMex.Plugin.Rem.Rear" };
		public string[] OptionTypes
		{
			get 
			{ 
				return optionTypes;
			}
		}

		#endregion
		#region IPlugin メンバ

		public override string OptionsType
		{
			get 
			{ 
				return "BriteMex.Plugin.Rem.RemPlugin";
			}
		}

		#endregion

		#region IViewOptionEx メンバ

		object[] IViewOptionEx.ViewOptions
		{
			get 
			{
                return new object[] { rearViewOptions };
			}
			set 
			{ 
				// A null first element is replaced by a default RearView, so visibility and scale
				// lookups have an object to read.
				if(value[0] == null)
					rearViewOptions = new Data.Configuration.RearView();
				else
					rearViewOptions = (Data.Configuration.RearView)value[0];
			}
		}

		#endregion

        /// <summary>
        /// RemView is also the type DrawGraph checks ViewOptions against for curve colors.
        /// </summary>
        protected internal override object CreateDefault()
        {
            return new RemView();
        }

        private enum ValueKeys
        {
            Legendcolor,
            YaxeText
        }
    }
}
