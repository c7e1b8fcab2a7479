/*
 * An abstract, printable WinForms control base for masking-table views of tone audiograms. Its
 * frequency columns and their labels come either from a range that a caller fixes through
 * FrequencyRange or from a fallback branch that picks between the High and Normal tables. The
 * plugin configuration is fetched lazily from the hosting container's component named
 * "Configuration", and the audiometry service is fetched lazily from its singleton. View options
 * are set through two interfaces, each of which accepts only values of the expected type.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriteMex.Data.Audiogram;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.LowLevelUtility;
using TSignalOutput = BriteMex.Data.Audiogram.AudCommon.TSignalOutput;

namespace BriteMex.Plugin.Aud.UI.PrintObjects
{
	/// <summary>
	/// Summary description for MaskingTableBase.
	/// </summary>
	[TypeDescriptionProvider(typeof(AbstractControlDescriptionProvider<MaskingTableBase, Control>))]
	public abstract class MaskingTableBase : Control, IGraph, IViewOptionEx
	{
		#region [ Public Property ] -------------------------------------------------------------------------------

		/// <summary>
		/// Any assignment pins the range, so MaskingTableFrequencies and MaskingTableFrequencyLabel
		/// use this value from then on instead of their fallback branch.
		/// </summary>
		public FrequencyRange FrequencyRange
		{
			get { return _myFrequencyRange; }
			set
			{
				_myFrequencyRange = value;
				_forcedFrequencyRange = true;
			}
		}
		public IOverlaySelection OverlaySelection { get; set; }

		#endregion

		#region [ Filed ] -----------------------------------------------------------------------------------------
		FrequencyRange _myFrequencyRange = FrequencyRange.Full;
		/// <summary>
		/// Starts false and is set only by the FrequencyRange setter; nothing in this class clears
		/// it again.
		/// </summary>
		bool _forcedFrequencyRange;
		#endregion

		#region [ Constructor ] -----------------------------------------------------------------------------------
		/// <summary>
		/// Default constructor
		/// </summary>
		protected MaskingTableBase()
		{
			OverlaySelection = new ReportOverLaySelection();
		}
		#endregion

		#region [ Protected Property ] ----------------------------------------------------------------------------
		IConfiguration _configuration;
		AudService _service;

		protected internal IConfiguration Configuration
		{
			get
			{
				// While the field is null, the lookup is retried on every get; once a component is
				// found it is cached. A control that is not sited in a container returns null.
				if (_configuration == null && Container != null) _configuration = Container.Components["Configuration"] as IConfiguration;
				return _configuration;
			}
		}

		/// <summary>
		/// The singleton is read on first access and kept in the field for later calls.
		/// </summary>
		protected AudService Service { get { return _service ?? (_service = AudService.Instance); } }

		#endregion

		#region [ IPrintable ] ------------------------------------------------------------------------------------

		public Control PrintView { get { return this; } }
		#endregion

		public IEnumerable<IAction> Data { get; set; }

		#region [ IGraph ] ----------------------------------------------------------------------------------------
		public string OptionsType { get { return "BriteMex.Plugin.Aud.ToneAudiogram"; } }

		readonly string[] _optionTypesEx = new[] {"Config.BriteMex.Plugin.Aud.AudPlugin"};
		IToneViewOptions _toneViewOptions;

		/// <summary>
		/// Lets a print routine paint this control onto its own PaintEventArgs by calling OnPaint
		/// directly.
		/// </summary>
		public void Draw(PaintEventArgs pe) { this.OnPaint(pe); }

		public object ViewOptions
		{
			get { return _toneViewOptions; }
			set {
				// A value that is not an IToneViewOptions is ignored, and the previous options
				// stay in place.
				if (value is IToneViewOptions) _toneViewOptions = value as IToneViewOptions; 
			}
		}

		string[] IViewOptionEx.OptionTypes { get { return _optionTypesEx; } }

		object[] IViewOptionEx.ViewOptions
		{

			// Returns one element, in the same position as the single entry of OptionTypes; it may
			// be null if nothing has been set.
			get { return new object[] { this.configuration }; }
			set
			{
				// Only element 0 is read, so the array needs at least one entry; a null entry or
				// one of another type leaves the current configuration unchanged.
				if (value[0] as IPluginConfiguration != null)
				{
					this.configuration = value[0] as IPluginConfiguration;
				}
			}
		}

		IPluginConfiguration configuration;

		#endregion

		#region [ Override ] --------------------------------------------------------------------------------------
		protected override void OnPaint(PaintEventArgs e)
		{
		}

		/// <summary>
		/// The result starts at Normal, and audiograms whose first signal output is meNull are
		/// skipped. For each remaining curve point, a first or second frequency above 8000 switches
		/// the result to Full. For example, a point at 10000 Hz yields Full, while points of 8000
		/// Hz or less leave it at Normal.
		/// </summary>
		static FrequencyRange GetFrequencyRange(IEnumerable<IToneAudiogram> toneAudiograms)
		{
			FrequencyRange targetFrequencyRange = FrequencyRange.Normal;
			if (toneAudiograms == null) return targetFrequencyRange;

			foreach (var td in toneAudiograms)
			{
				if (td.MeasCond.SignalOutput1 == TSignalOutput.meNull) continue;
				foreach (var tp in td.Curve)
				{
					if (tp.Freq1 > 8000 && targetFrequencyRange != FrequencyRange.High) targetFrequencyRange = FrequencyRange.Full;
					if (tp.Freq1 > 16000) targetFrequencyRange = FrequencyRange.Full;
					if (tp.Freq2 > 8000 && targetFrequencyRange != FrequencyRange.High) targetFrequencyRange = FrequencyRange.Full;
					if (tp.Freq2 > 16000) targetFrequencyRange = FrequencyRange.Full;
				}
			}

			return targetFrequencyRange;
		}

		protected virtual void InitializeGraphSettings(MaskingTable maskingTable)
		{

		} 
		#endregion

		#region [ MaskingTable Logic ] ----------------------------------------------------------------------------

		/// <summary>
		/// Update
		/// </summary>
		protected void UpdateMaskingTables()
		{
			IToneAudiogram rightData = null;
			IToneAudiogram leftData = null;
			UpdateMaskingTables(leftData, rightData);
		}

		protected void UpdateMaskingTables(IToneAudiogram leftData, IToneAudiogram rightData)
		{
		}

		protected short[] MaskingTableFrequencies
		{
			get
			{
				// When the range has been forced, the stored value picks the matching table, and
				// unknown values fall back to Normal.
				if (_forcedFrequencyRange)
				{
					switch (_myFrequencyRange)
					{
						case FrequencyRange.Full:
							return FrequencyNameUtil.Full;
						case FrequencyRange.Normal:
							return FrequencyNameUtil.Normal;
						case FrequencyRange.High:
							return FrequencyNameUtil.High;
						default:
							return FrequencyNameUtil.Normal;
					}
				}

				if (GetFrequencyRange(null) == FrequencyRange.High) return FrequencyNameUtil.High;
				return FrequencyNameUtil.Normal;
			}
		}

		protected string[] MaskingTableFrequencyLabel
		{
			get
			{
				// Mirrors the switch in MaskingTableFrequencies case for case, so each label lines
				// up with the frequency column at the same index.
				if (_forcedFrequencyRange)
				{
					switch (_myFrequencyRange)
					{
						case FrequencyRange.Full:
							return FrequencyNameUtil.FullText;
						case FrequencyRange.Normal:
							return FrequencyNameUtil.NormalText;
						case FrequencyRange.High:
							return FrequencyNameUtil.HighText;
						default:
							return FrequencyNameUtil.NormalText;
					}
				}

				if (GetFrequencyRange(null) == FrequencyRange.High) return FrequencyNameUtil.HighText;
				return FrequencyNameUtil.NormalText;
			}
		}
		#endregion
	}
}
