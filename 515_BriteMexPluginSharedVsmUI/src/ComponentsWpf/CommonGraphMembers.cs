/*
 * Process-wide singleton that holds one EmfSymbolProvider and shared graph display settings, read
 * and written through Instance. The properties are plain auto-properties with no locking, and they
 * keep their default values (false, 0, null, empty colour) until something sets them.
 */
using System.Drawing;
using ValdaVan.Modules.Common.EmfSymbols;
using BriteMex.Plugin.Shared.Vsm.Types;

namespace BriteMex.Plugin.Shared.Vsm.UI.ComponentsWpf
{
	public class CommonGraphMembers
	{
		// Singleton implementation
		private static CommonGraphMembers _instance;
		private static readonly object padlock = new object();
		private readonly EmfSymbolProvider emfSymbolProvider;

		public static CommonGraphMembers Instance
		{
			get
			{
				if (_instance == null)
				{
					// Double-checked locking: the outer test skips the lock after creation, and
					// the inner test stops two threads that both saw null from each constructing
					// an instance.
					lock (padlock)
					{
						if (_instance == null)
							_instance = new CommonGraphMembers();
					}
				}
				return _instance;
			}
		}

		private CommonGraphMembers()
		{
			emfSymbolProvider = new EmfSymbolProvider();
		}
		public EmfSymbolProvider EmfSymbolProvider => emfSymbolProvider;
		public bool SnapCursorToGrid { get; set; }
		public int RecordedCurveSelected { get; set; }
		public Color GraphBackgroundColor { get; set; }

		public Color DemoLabelColor { get; set; }
		public Color DemoPeriodLabelColor { get; set; }
		public bool ShowDemoLabel { get; set; }
		public int RemainingTrialPeriod { get; set; }
		public bool RecordedCurvesEnabled { get; set; }
		public bool LiveCurvesEnabled { get; set; }
		public MeasurementSubType MeasurementType { get; set; }

		public string DateLabelText1 { get; set; }
		public string DateLabelText2 { get; set; }
		public bool HideRecordedCurves { get; set; }
		public bool DrawPredictedUclCurveLeft { get; set; }
		public bool DrawPredictedUclCurveRight { get; set; }
	}
}
