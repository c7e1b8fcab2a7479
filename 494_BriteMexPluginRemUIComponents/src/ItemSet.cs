using System;
using System.Collections.Generic;
using System.Drawing;
using BriteMex.Modules.FftCurve.Interface.CurveType;
using BriteMex.Plugin.Rem.Data.Configuration;
using BriteMex.Plugin.Rem.Data.StateStore;
using static BriteMex.Plugin.Rem.Data.Storage;
using static BriteMex.Plugin.Rem.Types;

namespace BriteMex.Plugin.Rem.UI.Components
{
	/// <summary>
	/// The stored curves of one test type and ear, one item per record entry (keyed by entry ID),
	/// as the legend lists them and the graph draws them.
	/// </summary>
	public class ItemSet
	{
		private readonly ColorCollection curveColors;

		public ItemSet(ColorCollection curveColors)
		{
			this.curveColors = curveColors;
		}

		public Dictionary<int, Item> Items { get; } = new Dictionary<int, Item>();

		/// <summary>-1: no curve selected for the live measurement.</summary>
		public int CurrentCurveId { get; set; } = -1;

		public void Update(Record record, TestType testType, TestModality testModality, VisibilityOneSide enabled, VisibilityOneSide isChecked, DateTime mostRecent)
		{
			foreach (Item item in Items.Values)
			{
				item.Dispose();
			}
			Items.Clear();
			RecordEntries entries = record[testType];
			if (entries == null)
			{
				return;
			}
			foreach (RecordEntry entry in entries.Values)
			{
				Item item = new Item(entry, testType, curveColors.GetColor(testType, entry.ID));
				item.Enabled = entry.ID < enabled.Length && enabled[entry.ID];
				item.IsChecked = entry.ID < isChecked.Length && isChecked[entry.ID];
				item.MostRecent = entry.Timestamp == mostRecent;
				Items[entry.ID] = item;
			}
		}
	}

	/// <summary>One stored curve of an ItemSet with the pens it is drawn with.</summary>
	public class Item : IDisposable
	{
		public Item(RecordEntry entry, TestType testType, Color color)
		{
			ID = entry.ID;
			TestType = testType;
			LayerId = (uint)entry.ID;
			UserComment = entry.UserComment;
			Snapshot = entry.SnapShot;
			Sii = entry.SII;
			FittingMode = entry.FittingMode;
			Resolution = entry.Measurement[StorageCurveType.ProbePercentileLow].Resolution;
			AveragePen = new Pen(color, 2);
			PeakPen = new Pen(color, 2);
			ReferencePen = new Pen(GuiColors.Lighter(color), 2);
			RangeBrush = new SolidBrush(GuiColors.Semitransparent(color));
			Description = entry.PresentedLevel == -32767 ? entry.SignalType.ToString() : string.Format("{0} {1} dB", entry.SignalType, entry.PresentedLevel / 10);
		}

		public int ID { get; }
		public TestType TestType { get; }
		public uint LayerId { get; }
		public Pen AveragePen { get; }
		public Pen PeakPen { get; }
		public Pen ReferencePen { get; }
		public Brush RangeBrush { get; }
		public CurveTypes.Resolution Resolution { get; }
		public bool Enabled { get; set; }
		public bool IsChecked { get; set; }
		public bool IsHighlighted { get; set; }
		public bool MostRecent { get; set; }
		public bool Snapshot { get; set; }
		public double Sii { get; set; }
		public FittingMode FittingMode { get; set; }
		public string UserComment { get; set; }
		/// <summary>The legend text: the stimulus and its presented level (cB in the record).</summary>
		public string Description { get; }
		/// <summary>The record holds no RMS gain, RECD type or rule name per entry: -32767 and empty mean none.</summary>
		public int GainRMS { get; set; } = -32767;
		public string RecdType { get; set; } = string.Empty;
		public string TargetRule { get; set; } = string.Empty;

		public bool IsEnabled()
		{
			return Enabled;
		}

		public void Dispose()
		{
			AveragePen.Dispose();
			PeakPen.Dispose();
			ReferencePen.Dispose();
			RangeBrush.Dispose();
		}
	}
}
