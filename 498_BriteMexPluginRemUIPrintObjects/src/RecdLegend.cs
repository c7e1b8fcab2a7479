/*
 * Paints a small legend swatch for a printed RECD page, chosen by the Key attribute. Legendcolor
 * paints a single bar in the RECD color. OverlayColor paints three short dashes in the aided-gain
 * color at index 1. Swatches appear only when the left or right aided-gain record has exactly two
 * entries. SetValue reads the key and curve index, and IViewOptionEx supplies a RecdView that is
 * stored apart from ViewOptions.
 */
namespace BriteMex.Plugin.Rem.UI.PrintObjects
{
	using Drawing = System.Drawing;
	using Windows = System.Windows.Forms;

	using BriteMex.Plugin;
	using BriteMex.Plugin.Rem.Data.Configuration;
	using static BriteMex.Plugin.Rem.Data.Storage;
	using BriteMex.Plugin.Rem.Data.StateStore;
	using BriteMex.Plugin.Rem.DataTypes;

	public class RecdLegend : REMBaseGraph, IViewOptionEx
	{
		/// <summary>
		/// Parsed from the "Key" attribute in SetValue to pick which swatch DrawGraph paints.
		/// </summary>
		private enum ValueKeys
		{
			Legendcolor,
			OverlayColor
		}
		private RecdLegend.ValueKeys vkey;
		/// <summary>
		/// Starts at -1, but SetValue overwrites it.
		/// </summary>
		private int curveIndex = -1;
		public int CurveIndex
		{
			get { return this.curveIndex; }
			set { this.curveIndex = value; }
		}
		private RecordEntries remMeasurementDataR = null;
		private RecordEntries remMeasurementDataL = null;
		protected override void DrawGraph(Windows.PaintEventArgs e)
		{
			Drawing.Graphics dg = e.Graphics;
			RemView viewOptions = null;
			if (this.ViewOptions is RemView)
            {
				viewOptions = this.ViewOptions as RemView;
			}

			this.remMeasurementDataR = GetMeasurementData(TestType.RealEarAidedGain,EarStates.Right);
			this.remMeasurementDataL = GetMeasurementData(TestType.RealEarAidedGain,EarStates.Left);
			// For example, entry counts of 1 or 3 for both ears make this false, and nothing is
			// painted.
			bool displayColors = ((this.remMeasurementDataL != null && this.remMeasurementDataL.Count == 2) ||
                                  (this.remMeasurementDataR != null && this.remMeasurementDataR.Count == 2));

			
			// The Legendcolor branch needs ViewOptions to be a RemView; otherwise it paints
			// nothing.
			switch (this.vkey)
			{
				case ValueKeys.Legendcolor:
					if (viewOptions != null && displayColors)
                    {
						Drawing.Color color = viewOptions.CurveColors.RecdColor;
						// 3 pixel high rectangle with left edge at (0,6) and right edge 2 pixels from the right edge of clip rectangle
						Drawing.Rectangle rectangle = new Drawing.Rectangle(0, 6, e.ClipRectangle.Width - 2, 3);
						dg.FillRectangle(new Drawing.SolidBrush(color), rectangle);
					}
						break;
				case ValueKeys.OverlayColor:
					if (displayColors)
					{
						Drawing.Color colorUnaided = viewOptions.CurveColors.GetColor(TestType.RealEarAidedGain, 1);
						// Three 8-by-3 dashes start at x = 0, 11 and 22, leaving 3-pixel gaps, all
						// at y = 6 like the solid bar.
						Drawing.Rectangle rectUnaided = new Drawing.Rectangle(0, 6, 8, 3);
						dg.FillRectangle(new Drawing.SolidBrush(colorUnaided), rectUnaided);

						rectUnaided = new Drawing.Rectangle(11, 6, 8, 3);
						dg.FillRectangle(new Drawing.SolidBrush(colorUnaided), rectUnaided);

						rectUnaided = new Drawing.Rectangle(22, 6, 8, 3);
						dg.FillRectangle(new Drawing.SolidBrush(colorUnaided), rectUnaided);
					}
					break;
			}
		}

		protected override void SetValue(string[,] attributes)
		{
			base.SetValue(attributes);
			// int.TryParse writes 0 on failure, so a missing or non-numeric CurveIndex gives 0,
			// not -1.
			int.TryParse(Utility.GetAttribute("CurveIndex", attributes), out curveIndex);
			string keyValue = Utility.GetAttribute("Key", attributes);
			this.vkey = Utility.GetEnum<RecdLegend.ValueKeys>(keyValue);
		}

		public override string OptionsType
		{
			get { return "BriteMex.Plugin.Rem.RemPlugin"; }
		}

		protected internal override object CreateDefault()
		{
			return new RemView();
		}
		private string[] optionTypes = new string[] { "BriteMex.Plugin.Rem.Recd" };

		public string[] OptionTypes => optionTypes;

		/// <summary>
		/// The getter returns the stored RecdView. The setter keeps element 0, or a new RecdView
		/// when element 0 is null.
		/// </summary>
		object[] IViewOptionEx.ViewOptions
        {
            get { return new object[] { this.recdViewOptions }; }
            set { if (value[0] == null) this.recdViewOptions = new RecdView();
                  else this.recdViewOptions = (RecdView)value[0];
            }
        }
        private RecdView recdViewOptions = null;
    }
}
