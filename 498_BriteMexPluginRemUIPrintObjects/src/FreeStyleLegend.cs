using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.Plugin.Rem.Utility;
using BriteMex.GuiTools;
using BriteMex.Plugin.Rem.UI.Components;
using BriteMex.Plugin.Shared.Vsm.Types;
using static BriteMex.Plugin.Rem.Data.Storage;

namespace BriteMex.Plugin.Rem.UI.PrintObjects
{
	/// <summary>
	/// Summary description for FreeStyleLegend.
	/// </summary>
	public class FreeStyleLegend : REMBaseGraph, IViewOptionEx
	{
		//Curve index value.
		private int curveIndex = -1;

		//Extended separator element Key
		private enum ValueKeys
		{
			Legendcolor = 0,
			YaxeText = 1,
		}
		//Variale to save the element Key value from screen.xml
		private ValueKeys vkey;
		private RecordEntries remMeasurementData;

		//FreeStyle Graph View Option Data.
		private FreeStyleView freeStyleViewOptions = null;

		/// <summary>
		///Curve Index value
		/// </summary>
		public int CurveIndex
		{
			get  
			{
				return curveIndex;
			}
			set  
			{
				curveIndex = value;
			}
		}

		/// <summary>
		/// Draw legentcolor for freestyle graph. 
		/// </summary>
		/// <param name="e"> Paint Event Handler.</param>
		protected override void DrawGraph(PaintEventArgs e)
		{
			//Check the Grapt View parameter.
			RemView remViewOptions = null;
			bool isSnapShot = false;
			if (base.ViewOptions is RemView)
			{
				remViewOptions = base.ViewOptions as RemView;
			}
			//Draw the legend for Freestyle.
			switch (vkey)
			{
				case ValueKeys.Legendcolor:
					// Nothing is drawn unless the base view options are a RemView, since the curve
					// colours come from it.
					if (remViewOptions != null)
					{
						//Args for CreateMeasurementDataSeries for REM.
						//Keys to External MeasurementData(CreateMeasurementDataSeries)
						Dictionary<EarStates, Record> keys = new Dictionary<EarStates, Record>();
						keys.Add(EarStates.Both_Ear, null);
						keys.Add(EarStates.Right_Ear, null);
						//Value to External MeasurementData(CreateMeasurementDataSeries)
						Dictionary<EarStates, ItemSet> vals = new Dictionary<EarStates, ItemSet>();
						if (SelectedEar == EarStates.Right_Ear)
						{
							vals.Add(EarStates.Right_Ear, new ItemSet(remViewOptions.CurveColors));
						}
						if (SelectedEar == EarStates.Both_Ear)
						{
							vals.Add(EarStates.Both_Ear, new ItemSet(remViewOptions.CurveColors));
						}
						// The snapshot flag comes from the stored record at this curve index; with
						// no stored data the curve is drawn as a plain colour.
						remMeasurementData = GetMeasurementData(TestType.FreeStyle, base.SelectedEar);
						if (null != remMeasurementData)
						{
							// The index set by SetValue is used as given; when the CurveIndex
							// attribute does not parse, TryParse leaves it at 0, not -1.
							isSnapShot = remMeasurementData[curveIndex].SnapShot;
						}
						//Visibility
						if (SelectedCurves(freeStyleViewOptions.CurveVisibility, curveIndex))
						{
							//Color
							Color colorTmp = remViewOptions.CurveColors.GetColor(TestType.FreeStyle, curveIndex);
							//Display snapshot.
							System.Drawing.Graphics gPaint = e.Graphics;
							if (isSnapShot)
							{
                                Image legendColorTmp = SnapshotImage.GetSnapshotImage(colorTmp, false);
								// The image starts at 1,1 and is stretched one pixel past the clip
								// size on each side, so no border of background shows.
								gPaint.DrawImage(legendColorTmp, 1, 1, e.ClipRectangle.Width + 1, e.ClipRectangle.Height + 1);
							}
							else
							{
								// A plain curve fills a fixed 20 by 20 square from the origin,
								// whatever the element size.
								Rectangle rectAllBoundry = new Rectangle(0, 0, 20, 20);
								gPaint.FillRectangle(new SolidBrush(colorTmp), rectAllBoundry);
							}
						}
					}
					break;
				case ValueKeys.YaxeText:
					//Draw Y-axis label vertical text.
					{
						System.Drawing.Graphics gPaint = e.Graphics;
						Size sz = new Size(e.ClipRectangle.Width, e.ClipRectangle.Height);
						// The caption is drawn into the full clip rectangle.
						string itemTmp = "";
						// HL scale takes the HL caption; every other scale takes the SPL
						// caption.
						if (freeStyleViewOptions.ViewModeScale == GraphType.HL)
						{
							itemTmp = StringResource.strYAxeHLText;
						}
						else
						{
							itemTmp = StringResource.strYAxeSplText;
						}
						VerticalTextImage.DrawVerticalText(gPaint, sz, itemTmp);
					}
					break;
			}
		}

		/// <summary>
		/// WithoutXvals.xml(axis element) character information acquisition 
		/// WithoutYvals.xml(axis element) character information acquisition 
		///  <axis column="0" row="0" width="25" height="173" item="Y-axis">
		/// </summary>
		/// <param name="attributes">attributes </param>
		protected override void SetValue(string[,] attributes)
		{
			// Base attributes are applied first, then CurveIndex and Key are read from the same
			// element.
			base.SetValue(attributes);
			// Index of REM measurement data tobe displayed.
			int.TryParse(Utility.GetAttribute("CurveIndex", attributes), out curveIndex);
			//Obtains data keys in screen.xml.
			string valueKy = Utility.GetAttribute("Key", attributes);
			// The Key attribute selects whether this element draws the colour key or the y-axis
			// caption.
			vkey = Utility.GetEnum<ValueKeys>(valueKy);
		}

		/// <summary>
		/// Indicates the option type.
		/// </summary>
		public override string OptionsType
		{
			get
			{
				return "BriteMex.Plugin.Rem.RemPlugin";
			}
		}

		/// <summary>
		/// Prepare the default data.
		/// </summary>
		/// <returns>Options object.</returns>
		protected internal override object CreateDefault()
		{
			// The default options object is a RemView, the type DrawGraph needs for the colour
			// key.
			return new RemView();
		}
		/// <summary>
		/// Judge whether the view option is setted to visible.
		/// </summary>
		/// <param name="visibility">The curve visibility of the view option.</param>
		/// <param name="curveIndex">The index of curve.</param>
		/// <returns></returns>
		private bool SelectedCurves(BriteMex.Plugin.Rem.Data.Configuration.Visibility visibility, int curveIndex)
		{
			Ear target;
			if (SelectedEar == EarStates.Right_Ear)
			{
				target = Ear.Right;
			}
			else if (SelectedEar == EarStates.Both_Ear)
			{
				// Both_Ear reads the Left entry of the visibility table, so a two-ear view shows
				// or hides curves by the left-ear setting.
				target = Ear.Left;
			}
			else
			{
				// Any ear state other than Right_Ear or Both_Ear hides the legend.
				return false;
			}
			//View option of FreeStyle Graph.
			if (visibility[target][curveIndex])
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		#region IViewOptionEx

		private string[] optionTypes = { "BriteMex.Plugin.Rem.FreeStyle" };

		public string[] OptionTypes
		{
			get
			{
				return this.optionTypes;
			}
		}

		/// <summary>
		/// FreeStyle Graph View Options.
		/// </summary>
		#region IViewOptionEx メンバ

		object[] IViewOptionEx.ViewOptions
		{
			get
			{
				return new object[] { freeStyleViewOptions };
			}
			set
			{
				// A null first entry is replaced with a default FreeStyleView, so DrawGraph can
				// read the visibility and scale without a null check.
				if (value[0] == null)
				{
					freeStyleViewOptions = new FreeStyleView();
				}
				else
				{
					freeStyleViewOptions = (FreeStyleView)value[0];
				}
			}
		}

		#endregion
		#endregion

	}
}
