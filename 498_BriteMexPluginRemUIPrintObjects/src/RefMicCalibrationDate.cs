/*
 * Draws the reference microphone calibration date for the selected ear as vertical text. DrawGraph
 * searches Data for that ear's REM measurement action, converts a clone of its measurement data to
 * a Record, and caches the Record per ear. The Data setter clears both cache entries whenever a
 * different sequence is assigned, so the next paint searches again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;
using BriteMex.Plugin.Rem.DataTypes;

namespace BriteMex.Plugin.Rem.UI.PrintObjects
{
	public class RefMicCalibrationDate : REMBaseGraph
	{
		/// <summary>
		/// Null means the ear has not been looked up yet. A failed lookup also leaves null, so an
		/// ear with no matching action is searched again on every paint.
		/// </summary>
		Dictionary<EarStates, Record> remMeasurementRecordCache = new Dictionary<EarStates, Record>()
		{
			{EarStates.Right, null},
			{EarStates.Left, null},
		};

		public override string OptionsType
		{
			get
			{
				return "BriteMex.Plugin.Rem.RemPlugin";
			}
		}

		public override System.Collections.Generic.IEnumerable<IAction> Data
		{
			set
			{
				if (base.Data != value)
				{
					base.Data = value;
					remMeasurementRecordCache[EarStates.Left] = null;
					remMeasurementRecordCache[EarStates.Right] = null;
				}
			}
		}

		protected override void DrawGraph(PaintEventArgs e)
		{
			// Any ear state other than Left uses the right-ear action type.
			DataType ptype = (SelectedEar == EarStates.Left) ? DataType.RemActionMeasLeft : DataType.RemActionMeasRight;
			if (remMeasurementRecordCache[SelectedEar] == null)
			{
				if (this.Data != null)
				{
					// The loop does not stop at the first match, so when several actions match,
					// the last one is cached.
					foreach (IAction action in this.Data)
					{
						if (action.ActionData.ActionId.DataType == ptype)
						{
							// The Record is built from a clone, not from the action's own
							// measurement data object.
							var clonedMeasurementData = ((ICloneable)action.MeasurementData).Clone();
							remMeasurementRecordCache[SelectedEar] = BriteMex.Plugin.Rem.Data.Storage.Record.FromPluginMeasurementData((BriteMex.Plugin.IPluginMeasurementData)clonedMeasurementData);
						}
					}
				}
			}

			string text = string.Empty;
			if (remMeasurementRecordCache[SelectedEar] != null)
			{
				var earbr = remMeasurementRecordCache[SelectedEar];
				var refDate = earbr.RefMicCalibrationDate;
				// MinValue counts as no stored date, so the text stays empty and an empty string
				// is drawn.
				if (refDate != DateTime.MinValue)
				{
					text = string.Format("Calibrated: {0}", refDate.ToShortDateString());
				}
			}

			Graphics gg = e.Graphics;
			Size size22 = new Size(e.ClipRectangle.Width, e.ClipRectangle.Height);
			GuiTools.VerticalTextImage.DrawVerticalText(gg, size22, text);
		}

        protected internal override object CreateDefault()
        {
            return new RemView();
        }
	}
}
