/*
 * Draws an audiogram that plots a logarithmic frequency axis in Hz against a hearing-level axis
 * kept in tenths of a dB, with a crosshair, a masking disk and two stimulus markers alongside the
 * other shapes. Setting FrequencyRange runs SetupView. SetupView sets both axis ranges, rebuilds
 * the tick marks, derives the aspect ratio from those ranges and then calls OnResize. OnResize
 * runs HandleResize, which picks how densely the dB axis is labelled from the control height and
 * scales the symbols, and then rebuilds the vertical gradient background from the axes' screen
 * mapping. The dB tick range lives in static fields that every instance shares, and each view's
 * frequency tick array is built once and reused.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BriteMex.Diagnostics;
using BriteMex.BaseGraph;

namespace BriteMex.Plugin.Aud.UI
{
	/// <summary>
	/// Summary description for AudiogramGraph.
	/// </summary>
	public class AudiogramGraph : FixedAspectGraph
	{

		/// <summary>
		/// Start and span of the dB tick loop, in tenths of a dB. These fields are static, so every
		/// instance shares them and SetYTickMarks overwrites them for all instances on each view
		/// change.
		/// </summary>
		private static int dBStartLevel = -100;
		private static int dBViewRange = 1300;
		
		/// <summary>
		/// Axis limits for each view: X in Hz, Y in tenths of a dB, so the Normal Y axis runs from
		/// -13 to 123 dB. The DB start and range constants drive the tick loop, which runs well
		/// past the visible Y maximum.
		/// </summary>
		private const float XMinimumNormal = 115f;
		private const float XMaximumNormal = 8900f;
		private const string XUnitNormal = " Hz";
		private const float YMinimumNormal = -130f;
		private const float YMaximumNormal = 1230f;
		private const int DBStartLevelNormal = -100;
		private const int DBViewRangeNormal = 13600;

		private const float XMinimumFull = 115f;
		private const float XMaximumFull = 21000f;
		private const string XUnitFull = "Hz";
		private const float YMinimumFull = -230f;
		private const float YMaximumFull = 1230f;
		private const int DBStartLevelFull = -200;
		private const int DBViewRangeFull = 14600;
		
		private const float XMinimumZoomedHigh = 7500f;
		private const float XMaximumZoomedHigh = 21000f;
		private const string XUnitZoomedHigh = "Hz";
		private const float YMinimumZoomedHigh = -230f;
		private const float YMaximumZoomedHigh = 1130f;
		private const int DBStartLevelZoomedHigh = -200;
		private const int DBViewRangeZoomedHigh = 13600;

		/// <summary>
		/// Divisor that turns tick values in tenths of a dB into dB labels.
		/// </summary>
		private const int Db10 = 10;
		private const int LevelLowHl = -100;
		private const int FrequencyLow = 125;
		private const int NumberOfXaxisOctaves = 7;

		// TargetHeight for demo label lettering
		private const int LowGraphHeight = 220;
		/// <summary>
		/// Height thresholds in pixels that HandleResize uses to choose the dB label spacing.
		/// </summary>
		private const int MinimumGraphHeight = 140;
		private const int DemoLabelHorizontalPosition = 1000;
		private const int DemoLabelVerticalPosition = 650;
		private const int DemoPeriodLabelHorizontalPosition = 1000;
		private const int DemoPeriodLabelVerticalPosition = 740;
		
		/// <summary>
		/// Demo label font sizes, given as points per pixel of graph height before screen scaling.
		/// </summary>
		private const float RelativeDemoLabelFontSize = 5f / 70f;
		private const float RelativeDemoPeriodLabelFontSize = 1000f / 42000f;


		private bool DebugOn = false;
		
		private bool initialized = false;
		/// <summary>
		/// Label step, counted in 50-unit ticks, that HandleResize last applied to the Y axis.
		/// </summary>
		private int currentYaxisLabelFrequency = 2;
		
		// current Highlighted index for cross tickmark
		private int highlightTickmarkX = 0;
		
		private readonly CrosshairShape crosshairShape = new CrosshairShape();
		private readonly MaskingDiskShape maskingDiskShape = new MaskingDiskShape();
		private readonly StimulusMarkerShape stimulusMarkerShape = new StimulusMarkerShape(false, System.Drawing.Color.Black);
		private readonly StimulusMarkerShape stimulusMarkerShape2 = new StimulusMarkerShape(false, System.Drawing.Color.Black);
		


		private BriteMex.Plugin.EarStates displaySide = Plugin.EarStates.Both;
		private float symbolHeight = 10f; // the height of all symbols on this graph

		// Demonstration format
		private bool showDemoLabel = false;
		private int remainingTrialPeriod = 0;
		private System.Drawing.Color demoLabelColor = System.Drawing.Color.LightGray;
		private readonly System.Drawing.Color demoPeriodLabelColor = System.Drawing.Color.LightGray;
		private TextShape demoLabel = null;
		private TextShape demoPeriodLabel = null;

		private System.ComponentModel.Container components;

		// Pen
		private readonly System.Drawing.Pen penGray05 = new System.Drawing.Pen(System.Drawing.Color.Gray, (float) 0.5);
		/// <summary>
		/// penGray05 marks the 0 dB line and the highlighted frequency. This light gray pen draws
		/// the other whole-step lines, its dotted twin (dash style set in the constructor) draws
		/// part-octave frequencies, and the transparent pen hides the 5 dB ticks.
		/// </summary>
		private readonly System.Drawing.Pen penLightGray05 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(190, 190, 190), (float) 0.5);
		private readonly System.Drawing.Pen penDotLightGray05 = new System.Drawing.Pen(System.Drawing.Color.FromArgb(190, 190, 190), (float) 0.5);
		private readonly System.Drawing.Pen penTransparent = new System.Drawing.Pen(System.Drawing.Color.Transparent, (float) 0);


		// Axes' tickmark

		private TickMark[] tickMarksZoomed = null;
		/// <summary>
		/// Per-view tick arrays, built lazily by SetXTickMarks; the Ref arrays are Copy results
		/// that keep the original label text.
		/// </summary>
		private TickMark[] tickMarksZoomedRef = null;
		private TickMark[] tickMarksNormal = null;
		private TickMark[] tickMarksNormalRef = null;

		/// <summary>
		/// The array currently loaded into the X axis, either tickMarksNormal or tickMarksZoomed.
		/// </summary>
		private TickMark[] tickMarksCurrent = null;
		private TickMark[] tickMarksRef = null;

		private bool combined = true;

		/// <summary>
		/// Starts as the enum's default value, and the constructor builds the view for that value.
		/// </summary>
		private FrequencyRange frequencyRange;
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Base disposal runs first; the owned shapes are then disposed only on an explicit
			// Dispose, not on the finalizer path.
			base.Dispose( disposing );
			if (disposing)
			{
				components.Dispose();
				components = null;
				
				if (stimulusMarkerShape != null)
					stimulusMarkerShape.Dispose();

				if (stimulusMarkerShape2 != null)
					stimulusMarkerShape2.Dispose();
			}
		}
		
		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();

			this.BackColor = System.Drawing.Color.Transparent;

			// 
			// XAxis
			// 
			this.XAxis.Color = System.Drawing.SystemColors.ControlText;
			this.XAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.XAxis.Inverse = false;
			
			this.XAxis.Logarithmic = true;
			this.XAxis.Maximum = XMaximumNormal;
			this.XAxis.Minimum = XMinimumNormal;
			this.XAxis.Unit = "Hz";
			
			// 
			// YAxis
			// 
			this.YAxis.Color = System.Drawing.SystemColors.ControlText;
			this.YAxis.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.YAxis.Inverse = false;
			this.YAxis.Maximum = YMaximumNormal;
			this.YAxis.Minimum = YMinimumNormal;

			this.ResumeLayout(false);
		}

		#endregion Component Designer generated code
		
		/// <summary>
		/// Construction order matters. The shapes and gradient are set up first, then SetupView
		/// builds the axes and ticks for the starting FrequencyRange, and only then is initialized
		/// set. As a result, the HandleResize reached through SetupView's OnResize returns early
		/// during construction.
		/// </summary>
		public AudiogramGraph()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.YAxis.Unit = "HL      \u001F";

			CrossVisible = false;
			
			// The masking disk goes to the front of the Shapes collection, ahead of every shape
			// already there; the markers and crosshair are appended at the end.
			this.Shapes.Insert(0, maskingDiskShape);
			this.Shapes.Add(stimulusMarkerShape);
			this.Shapes.Add(stimulusMarkerShape2);
			this.Shapes.Add(crosshairShape);

			penDotLightGray05.DashStyle = DashStyle.Dot;
			// This first gradient uses the axis ranges set by InitializeComponent; OnResize and
			// Draw rebuild it later from the current mapping.
			SetBackgroundColor(AudiogramSettings.Default.GraphBackgroundColor);


			// Required to draw a new background while moving the cursor
			this.BackColor = System.Drawing.Color.Transparent;		


			this.ExplicitPaint = true;
			if (showDemoLabel)
			{
				AddDemoLabel();
			}

			components = new System.ComponentModel.Container();
			SetupView(frequencyRange);
			
			initialized = true;
		}

		/// <summary>
		/// Walks every shape and invalidates each ToneShape that reports a masking warning on any
		/// point, then repaints once at the end rather than once per shape. If no tone shape has a
		/// warning, or ExplicitPaint is off, nothing is painted.
		/// </summary>
		public void RefreshMaskingWarning()
		{
			bool bMaskingWarning = false;
			
			foreach (Shape shape in this.Shapes)
			{
				ToneShape toneShape = shape as ToneShape;

				if (toneShape != null)
				{
					if (toneShape.AnyMaskingWarningOnPoints)  // masking warning on at least one point in shape
					{
						toneShape.InternalInvalidate();			//masking warning on Shape needs update
						bMaskingWarning = true;
					}
				}
			}

			if (this.ExplicitPaint
				&& bMaskingWarning)
			{
				this.PerformExplicitPaint();				
			}
		}

		public BriteMex.Plugin.EarStates DisplaySide
		{
			get { return displaySide; }
			set { displaySide = value; }
		}

		private void SetTickMarks(FrequencyRange frequencyRangeParam)
		{
			SetXTickMarks(frequencyRangeParam);			
			SetYTickMarks(frequencyRangeParam);
		}

		/// <summary>
		/// Sets the static dB start and span for the view, then rebuilds the Y ticks every 50 units
		/// (5 dB) from start to start plus span, labelling only multiples of 100 as value/10. In
		/// the Normal view the loop runs from -100 to 13500, so -100 is labelled "-10", 0 is "0"
		/// and 1200 is "120". An unknown view falls back to the Normal values.
		/// </summary>
		private void SetYTickMarks(FrequencyRange frequencyRangeParam)
		{
			switch(frequencyRangeParam)
			{
				case FrequencyRange.Normal:
					dBStartLevel = DBStartLevelNormal;
					dBViewRange = DBViewRangeNormal;
					break;
				case FrequencyRange.Full:
					dBStartLevel = DBStartLevelFull;
					dBViewRange = DBViewRangeFull;
					break;
				case FrequencyRange.HighF:
					dBStartLevel = DBStartLevelZoomedHigh;
					dBViewRange = DBViewRangeZoomedHigh;
					break;
				default:
					dBStartLevel = DBStartLevelNormal;
					dBViewRange = DBViewRangeNormal;
					break;
			}

			if (this.YAxis.TickMarks.Count > 0)
				this.YAxis.TickMarks.Clear();
            
			
			// 1 is a value HandleResize never uses, so setting it forces the next HandleResize to
			// reapply label spacing to the newly built ticks.
			currentYaxisLabelFrequency = 1;
			
			ArrayList TickList = new ArrayList();
			for (int i=dBStartLevel; i<=dBStartLevel+dBViewRange; i+=50)
			{
				TickMark newTickMark;
				if (System.Math.IEEERemainder((double) i, 100) == 0)
				{
					string label = (i/Db10).ToString();
					newTickMark = new TickMark(i,label);
				}
				else
				{
					newTickMark = new TickMark(i,"");
				}

				TickList.Add(newTickMark);
			}

			// An extra unlabelled tick at 1900 is appended last. ResetYTickMarks and
			// ChangeDbTickMarkLabels both stop before the last tick, so they never restyle or
			// relabel this one.
			TickList.Add(new TickMark(1900,""));
			
			this.YAxis.TickMarks.AddRange((TickMark[])TickList.ToArray(typeof(TickMark)));
			
			// 2000 is passed as the level to leave untouched; the loop above produces a 2000 tick
			// in every view, and ResetYTickMarks skips it.
			ResetYTickMarks(this.YAxis.TickMarks, 2000);
		}


		/// <summary>
		/// Returns a new array of new TickMark objects that carry only Value and Text, so later
		/// edits to the originals' text or pens do not reach the copy.
		/// </summary>
		private TickMark[] Copy(TickMark[] org)
		{
			TickMark[] copyTm = (TickMark[]) org.Clone();
			 for(int i=0; i<copyTm.Length; i++)
			 {
				 copyTm[i] = new TickMark(copyTm[i].Value, copyTm[i].Text);
			 }
			return copyTm;
		}

		/// <summary>
		/// Builds each view's frequency tick array on first use, together with a reference copy,
		/// then loads the current array into the X axis and restyles it. HighF has its own array,
		/// while Normal, Full and any other value share the Normal one. The same TickMark objects
		/// are reloaded on every switch, so pens set earlier stay on them.
		/// </summary>
		private void SetXTickMarks(FrequencyRange frequencyRangeParam)
		{
			if (frequencyRangeParam == FrequencyRange.HighF)// zoomHigh
			{
				if (tickMarksZoomed == null)
				{
					tickMarksZoomed = new TickMark[]{
						new TickMark(8000,"8k",true),
						new TickMark(9000,"9k",false),
						new TickMark(10000,"10k",true),
						new TickMark(11200,"11.2k",false),
						new TickMark(12500,"12.5k",true),
						new TickMark(14000,"14k",false),
						new TickMark(16000,"16k",true),
						new TickMark(18000,"18k",false),
						new TickMark(20000,"20k",true)
					};
				
					tickMarksZoomedRef = Copy(tickMarksZoomed);
				}
				tickMarksCurrent = tickMarksZoomed;
			}
			else 
			{
				if ( tickMarksNormal == null)
				{
					tickMarksNormal = new TickMark[]{
						new TickMark(125,"125",true),
						new TickMark(250,"250",true),
						new TickMark(500,"500",true),
						new TickMark(750,"750",false),
						new TickMark(1000,"1k",true),
						new TickMark(1500,"1.5k",false),
						new TickMark(2000,"2k",true),
						new TickMark(3000,"3k",false),
						new TickMark(4000,"4k",true),
						new TickMark(6000,"6k",false),
						new TickMark(8000,"8k",true),
						new TickMark(12500,"12.5k",false),
						new TickMark(16000,"16k",true),
						new TickMark(20000)
					};
				
					tickMarksNormalRef = Copy(tickMarksNormal);
				}
				tickMarksCurrent = tickMarksNormal;
			} 
            
			this.XAxis.TickMarks.Clear();
			this.XAxis.TickMarks.AddRange(tickMarksCurrent);
			
			// 0 is passed as the value to skip; no frequency tick has value 0, so every tick but
			// the last is restyled.
			ResetXTickMarks(this.XAxis.TickMarks, 0);
		}


		/// <summary>
		/// Restyles every tick except the last and any whose value equals exeptionFrequency. The
		/// tick matching HighlightTickmarkX gets the darker gray pen, whole octaves above 125 Hz
		/// get solid light gray, and the rest get dotted light gray. For example, 1000 Hz is
		/// log2(1000/125) = 3 octaves, so it is solid, while 750 Hz gives about 2.58, so it is
		/// dotted.
		/// </summary>
		private void ResetXTickMarks(TickMarkCollection tickmarks, int exeptionFrequency)
		{
			for (int i=0; i<tickmarks.Count-1; i++)
			{
				if (tickmarks[i].Value != exeptionFrequency)
				{
					tickmarks[i].Volatile = false;

					if ((int) tickmarks[i].Value == highlightTickmarkX)
					{
						tickmarks[i].Pen = penGray05;
					}
					else
					{
						tickmarks[i].Pen = penLightGray05;

						if (System.Math.IEEERemainder(Frequency2Octave((int) tickmarks[i].Value, FrequencyLow), 1) != 0)
						{
							tickmarks[i].Pen = penDotLightGray05;
						}
					}
				}
			}
		}

		/// <summary>
		/// Restyles every Y tick except the last and the one at exceptionLevel. Multiples of 100
		/// (each 10 dB) are drawn, with 0 in darker gray and the rest in light gray. The 50-unit
		/// ticks between them get the transparent pen, so they hold positions without visible
		/// lines. IEEERemainder makes negative values such as -100 count as multiples too.
		/// </summary>
		private void ResetYTickMarks(TickMarkCollection tickmarks, int exceptionLevel)
		{

			for (int i=0; i<tickmarks.Count-1; i++) { if (tickmarks[i].Value != exceptionLevel) { tickmarks[i].Volatile = false; if (System.Math.IEEERemainder(tickmarks[i].Value, 100) == 0) { if (tickmarks[i].Value == 0) { tickmarks[i].Pen = penGray05; } else { tickmarks[i].Pen = penLightGray05; } } else { tickmarks[i].Pen = penTransparent; } } }
		}

		/// <summary>
		/// Spacing comes from the first two ticks, which SetYTickMarks builds 50 apart, so
		/// labelFrequency 2, 4 or 6 labels every 100, 200 or 300 units (10, 20 or 30 dB). With 6,
		/// the Normal ticks -100 and 100 lose their labels, while 0, 300, 600, 900 and 1200 keep
		/// "0" through "120". At least two ticks must exist.
		/// </summary>
		private void ChangeDbTickMarkLabels(TickMarkCollection tickmarks, int labelFrequency)
		{
			int dBFrequency = (int) System.Math.Abs(tickmarks[1].Value - tickmarks[0].Value);

			for (int i=0; i<tickmarks.Count-1; i++) { if (System.Math.IEEERemainder(tickmarks[i].Value, dBFrequency * labelFrequency) == 0) { tickmarks[i].Text = (tickmarks[i].Value/10).ToString(); } else { tickmarks[i].Text = ""; } }
		}

		/// <summary>
		/// Any color with alpha below 8 is replaced by red, so Color.Transparent (alpha 0) becomes
		/// red, while alpha 8 and above is kept as given.
		/// </summary>
		private System.Drawing.Color ValidateLicenseColor(System.Drawing.Color color)
		{
			if (color.A < 8)
			{
				// Red color is used for demo label since insufficient transparency has been set up. 
				// This is because some machines cannot handle it
				return System.Drawing.Color.Red;
			}
			else return color;
		}

		/// <summary>
		/// Creates each demo label only once, sizing its font to the current height, and then adds
		/// both labels to Shapes on every call.
		/// </summary>
		private void AddDemoLabel()
		{
			if(demoLabel == null)
			{
				demoLabel = new TextShape(new Point(DemoLabelHorizontalPosition, DemoLabelVerticalPosition), StringResource.strDemo);
				demoLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 35f, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, ((System.Byte) (0)));
				demoLabel.ForeColor = demoLabelColor;
				demoLabel.Alignment = StringAlignment.Center;
				demoLabel.LineAlignment = StringAlignment.Center;
				demoLabel.Volatile = false;
				demoLabel.Tag = "demoLabel";
				ResizeTextShapeFont(demoLabel, RelativeDemoLabelFontSize);
			}

			Shapes.Add(demoLabel);

			if (demoPeriodLabel == null)
			{
				demoPeriodLabel = new TextShape((new Point(DemoPeriodLabelHorizontalPosition, DemoPeriodLabelVerticalPosition)), remainingTrialPeriod.ToString() + " " + StringResource.strDaysLeft);
				demoPeriodLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9f, System.Drawing.FontStyle.Bold, GraphicsUnit.Point, ((System.Byte) (0)));
				demoPeriodLabel.ForeColor = demoPeriodLabelColor;
				demoPeriodLabel.Alignment = StringAlignment.Center;
				demoPeriodLabel.LineAlignment = StringAlignment.Center;
				demoPeriodLabel.Tag = "demoPeriodLabel";
				ResizeTextShapeFont(demoPeriodLabel, RelativeDemoPeriodLabelFontSize);
			}

			Shapes.Add(demoPeriodLabel);

			SetDemoLabelPosition();

		}

		private void SetDemoLabelPosition()
		{
			if (showDemoLabel)
			{
				demoLabel.Point = new Point(DemoLabelHorizontalPosition, DemoLabelVerticalPosition);
				demoPeriodLabel.Point = new Point(DemoPeriodLabelHorizontalPosition, DemoPeriodLabelVerticalPosition);
			}
		}
        /// <summary>
        /// Builds a vertical white-to-color gradient over the rectangle between the axes' minimum
        /// and maximum screen positions. When either side of that rectangle is not positive, no
        /// brush is made and BackgroundBrush stays as it was.
        /// </summary>
        private void SetBackgroundColor(Color color)
        {
            RectangleF backgroundGradientRectangle = new RectangleF(XAxis.ToScreen(XAxis.Minimum),
				YAxis.ToScreen(YAxis.Minimum),
				XAxis.ToScreen(XAxis.Maximum)-XAxis.ToScreen(XAxis.Minimum), 
				YAxis.ToScreen(YAxis.Maximum) - YAxis.ToScreen(YAxis.Minimum));

			
			if ((backgroundGradientRectangle.Width > 0) && (backgroundGradientRectangle.Height > 0))
			{
				LinearGradientBrush backgroundGradientBrush =
					new LinearGradientBrush(backgroundGradientRectangle, 
											System.Drawing.Color.White, 
											 color, 
											LinearGradientMode.Vertical);

				this.BackgroundBrush = backgroundGradientBrush;
			}
        }

		/// <summary>
		/// After the base resize, HandleResize updates the labels and symbol sizes. The gradient is
		/// then rebuilt, because its rectangle comes from the axes' screen mapping, which depends
		/// on the control size.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			HandleResize();

            SetBackgroundColor(AudiogramSettings.Default.GraphBackgroundColor);
        }

		/// <summary>
		/// The base draw runs with a transparent solid brush in place of the gradient, and the
		/// gradient is rebuilt afterwards so it is back in BackgroundBrush for the next draw.
		/// </summary>
		public override void Draw(PaintEventArgs pe)
        {
            this.BackgroundBrush = new SolidBrush(Color.Transparent);
            base.Draw(pe);
            SetBackgroundColor(AudiogramSettings.Default.GraphBackgroundColor);
		}
			
		/// <summary>
		/// Does nothing until the constructor has finished, or while the control is hidden. Height
		/// picks the dB label step: 220 pixels and up labels every 10 dB, 140 to 219 every 20 dB,
		/// and below 140 every 30 dB. Each step is applied only when it differs from the current
		/// one.
		/// </summary>
		private void HandleResize()
		{
			if (! initialized || ! Visible)
				return;

			this.Top = 0;
			this.Left = 0;

			if (Height >= LowGraphHeight && currentYaxisLabelFrequency != 2)
			{
				ChangeDbTickMarkLabels(this.YAxis.TickMarks, 2);
				currentYaxisLabelFrequency = 2;
			}

			if (this.Height < LowGraphHeight && Height >= MinimumGraphHeight && currentYaxisLabelFrequency != 4)
			{
				ChangeDbTickMarkLabels(this.YAxis.TickMarks, 4);
				currentYaxisLabelFrequency = 4;
			}

			if (this.Height < MinimumGraphHeight && currentYaxisLabelFrequency != 6)
			{
				ChangeDbTickMarkLabels(this.YAxis.TickMarks, 6);
				currentYaxisLabelFrequency = 6;
			}

			// Symbol sizes follow SymbolHeight; with the default 10, the masking disk is 7.5 and
			// both stimulus markers are 15.
			maskingDiskShape.DiskSize = SymbolHeight * 3 / 4;
			stimulusMarkerShape.MarkerSize = SymbolHeight * 1.5f;
			stimulusMarkerShape2.MarkerSize = SymbolHeight * 1.5f;

			if (showDemoLabel)
			{
				ResizeTextShapeFont(demoLabel, RelativeDemoLabelFontSize);
			}

			if (showDemoLabel)
			{
				ResizeTextShapeFont(demoPeriodLabel, RelativeDemoPeriodLabelFontSize);
			}
		}

		/// <summary>
		/// Converts a height in dB to pixels: the screen height divided by the Y span in dB, times
		/// the input. In the Normal view the span is (1230 + 130) / 10 = 136 dB, so a 272-pixel
		/// plot gives 2 pixels per dB, and 5 dB gives 10 pixels.
		/// </summary>
		public float CalcAbsSymbolHeight(float heightInYUnits, ITransformer transformer)
		{
			return this.ScreenBounds.Height / ((YAxis.Maximum / 10) - (YAxis.Minimum / 10)) * heightInYUnits;
		}

		/// <summary>
		/// Font size in points is height times relativeSize times RelativeScreenSize, with a floor
		/// of 6. On a 1024-pixel-wide screen, a 350-pixel graph gives the demo label 350 * 5/70 =
		/// 25 points. A null shape, as when the demo labels were never made, is skipped.
		/// </summary>
		private void ResizeTextShapeFont(TextShape textShape, float relativeSize)
		{
			if (textShape != null)
			{
				float fontSizeInPoints = this.Height * relativeSize * RelativeScreenSize();

				if (fontSizeInPoints < 6)
				{
					fontSizeInPoints = 6;
				}

				textShape.Font = new Font(textShape.Font.FontFamily, fontSizeInPoints);

			}
		}

		/// <summary>
		/// Returns (1024 / working-area width) raised to the power 1.5, taken from the screen
		/// holding the control: 1 for a 1024-wide area, about 0.35 for 2048, and about 2.83 for
		/// 512.
		/// </summary>
		protected float RelativeScreenSize()
		{
			return (float)Math.Pow(1024f/Screen.FromControl(this).WorkingArea.Width, 1.5);
		}

		#region properties

        /// <summary>
        /// Frequency in Hz of the X tick drawn with the darker pen, compared against each tick's
        /// integer value. The X ticks are restyled only when this value changes, and the default 0
        /// matches no tick.
        /// </summary>
        [Browsable(true),
        Category("Layout"),Description ("Get or set the Highlight tickMark property.")]
		public int HighlightTickmarkX
		{
			get { return highlightTickmarkX; }
			set	
			{ 
				if (DebugOn) 
					OdsTrace.Instance.WriteInfo("[AudiogramGraph] HighlightTickmarkX set(): " + value);

				if (highlightTickmarkX != value)
				{
					highlightTickmarkX = value; 
					ResetXTickMarks(this.XAxis.TickMarks, 0);
				}
			}
		}

		public System.Drawing.PointF CrossPosition
		{
			get { return crosshairShape.Position; }
			set { crosshairShape.Position = value; }
		}

		public bool CrossVisible
		{
			get { return crosshairShape.Visible; }
			set { crosshairShape.Visible = value; }
		}

		/// <summary>
		/// A new 1-pixel dotted pen replaces the crosshair pen only when the color actually
		/// differs.
		/// </summary>
		public System.Drawing.Color CrossColor
		{
			get { return crosshairShape.Pen.Color; }
			set
			{				
				if (crosshairShape.Pen.Color != value)
				{
					Pen pen = new System.Drawing.Pen(value, 1);
					pen.DashStyle = DashStyle.Dot;
					crosshairShape.Pen = pen;
				}
			}
		}

		/// <summary>
		/// Setting the current value is ignored; any other value rebuilds the ranges, ticks, aspect
		/// ratio and layout through SetupView. Because the constructor already built the view for
		/// the starting value, no setter call is needed for it.
		/// </summary>
		public FrequencyRange FrequencyRange
		{
			get { return frequencyRange; }
			set
			{
				if (value == frequencyRange)
					return;

				frequencyRange = value;
				SetupView(frequencyRange);
			}
	}

		/// <summary>
		/// Order matters: SetAspectRatio reads the axis ranges set just before it, and OnResize
		/// then relabels the fresh Y ticks and rebuilds the gradient for the new mapping.
		/// </summary>
		private void SetupView(FrequencyRange frequencyRangeParam)
		{
			SetXRange(frequencyRangeParam);
			SetYRange(frequencyRangeParam);

			SetTickMarks(frequencyRangeParam);
			SetAspectRatio(frequencyRangeParam);

			OnResize(EventArgs.Empty);
		}
		private void SetXRange(FrequencyRange frequencyRangeParam)
		{
			switch (frequencyRangeParam)
			{
				case FrequencyRange.Normal:
					this.XAxis.Minimum = XMinimumNormal;
					this.XAxis.Maximum = XMaximumNormal;
					this.XAxis.Unit = XUnitNormal;
					break;
				case FrequencyRange.Full:
					this.XAxis.Minimum = XMinimumFull;
					this.XAxis.Maximum = XMaximumFull;
					this.XAxis.Unit = XUnitFull;
					break;
				case FrequencyRange.HighF:
					this.XAxis.Minimum = XMinimumZoomedHigh;
					this.XAxis.Maximum = XMaximumZoomedHigh;
					this.XAxis.Unit = XUnitZoomedHigh;
					break;
				default:
					// Unknown values leave the X range and unit unchanged.
					return;
			}
		}

		private void SetYRange(FrequencyRange frequencyRangeParam)
		{
			switch (frequencyRangeParam)
			{
				case FrequencyRange.Normal:
					this.YAxis.Minimum = YMinimumNormal; 
					this.YAxis.Maximum = YMaximumNormal;
					break;
				case FrequencyRange.Full:
					this.YAxis.Minimum = YMinimumFull;
					this.YAxis.Maximum = YMaximumFull;
					break;
				case FrequencyRange.HighF:
					this.YAxis.Minimum = YMinimumZoomedHigh;
					this.YAxis.Maximum = YMaximumZoomedHigh;
					break;
				default:
					// Unknown values leave the Y range unchanged.
					return;
			}
		}

		/// <summary>
		/// Divides the Y span by the number of octaves times 200, or times 600 for HighF. Normal
		/// gives 1360 / (log2(8900/115) ≈ 6.27 × 200) ≈ 1.08, and Full gives 1460 / (≈ 7.51 × 200)
		/// ≈ 0.97. HighF gives 1360 / (log2(21000/7500) ≈ 1.49 × 600) ≈ 1.53. Unknown values leave
		/// AspectRatio unchanged.
		/// </summary>
		private void SetAspectRatio(FrequencyRange frequencyRangeParam)
		{
			double numberOfXaxisOctaves = Math.Log(XAxis.Maximum/XAxis.Minimum, 2);
			double numberOfYAxisDb = YAxis.Maximum - YAxis.Minimum;
			
			switch (frequencyRangeParam)
			{
				case FrequencyRange.Normal:
					AspectRatio = (float)(numberOfYAxisDb / (numberOfXaxisOctaves * 200));
					break;
				case FrequencyRange.Full:
					AspectRatio = (float)(numberOfYAxisDb / (numberOfXaxisOctaves * 200));
					break;
				case FrequencyRange.HighF:
					AspectRatio = (float)(numberOfYAxisDb / (numberOfXaxisOctaves * 100 * 6));
					break;
				default:
					return;
			}
		}
		
		/// <summary>
		/// Setting SymbolHeight resizes the disk and markers at once through HandleResize, which
		/// also re-checks the label spacing. Before construction ends, or while the control is
		/// hidden, that call does nothing.
		/// </summary>
		public float SymbolHeight
		{
			get { return symbolHeight; }
			set
			{
				symbolHeight = value;
				HandleResize();
			}
		}
		public System.Drawing.PointF MaskingDiskPosition
		{
			get { return maskingDiskShape.Position; }
			set { maskingDiskShape.Position = value; }
		}

		public bool MaskingDiskVisible
		{
			get { return maskingDiskShape.Visible; }
			set { maskingDiskShape.Visible = value; }
		}

		public System.Drawing.PointF StimulusMarkerPosition
		{
			get { return stimulusMarkerShape.Position; }
			set { stimulusMarkerShape.Position = value; }
		}

		public bool StimulusMarkerVisible
		{
			get { return stimulusMarkerShape.Visible; }
			set { stimulusMarkerShape.Visible = value; }
		}

		public System.Drawing.Color StimulusMarkerColor
		{
			get { return stimulusMarkerShape.Color; }
			set { stimulusMarkerShape.Color = value; }
		}

		public System.Drawing.PointF StimulusMarker2Position
		{
			get { return stimulusMarkerShape2.Position; }
			set { stimulusMarkerShape2.Position = value; }
		}

		public bool StimulusMarker2Visible
		{
			get { return stimulusMarkerShape2.Visible; }
			set { stimulusMarkerShape2.Visible = value; }
		}

		public System.Drawing.Color StimulusMarker2Color
		{
			get { return stimulusMarkerShape2.Color; }
			set { stimulusMarkerShape2.Color = value; }
		}

		public bool Combined
		{
			get { return this.combined; }
			set { this.combined = value; }
		}

		/// <summary>
		/// A new solid 1-pixel pen is made only when the color actually differs.
		/// </summary>
		public System.Drawing.Color MaskingDiskColor
		{
			get { return maskingDiskShape.Pen.Color; }
			set
			{
				if (maskingDiskShape.Pen.Color != value)
				{
					Pen pen = new System.Drawing.Pen(value, 1);
					maskingDiskShape.Pen = pen;
				}
			}
		}

		/// <summary>
		/// Stores the day count and, if the period label already exists, rewrites its text as the
		/// number followed by the localized days-left string. Otherwise the value is used when the
		/// label is created.
		/// </summary>
		[Category("Misc"),Description ("Get or set the remaining trial period (this is used for licensing).")]
		public int RemainingTrialPeriod
		{
			get { return remainingTrialPeriod; }
			set 
			{ 
				if (DebugOn) 
					OdsTrace.Instance.WriteInfo("[AudiogramGraph] RemainingTrialPeriod set(): " + value);

				remainingTrialPeriod = value;

				// Verify if the Licence label exist
				if (demoPeriodLabel != null)
				{
					demoPeriodLabel.Text = remainingTrialPeriod.ToString() + " " + StringResource.strDaysLeft;
				}

			}
		}

		/// <summary>
		/// Setting false removes both labels from Shapes if present; the TextShape objects stay
		/// cached, so AddDemoLabel can reuse them.
		/// </summary>
		[Category("Misc"),Description ("Get or set the ShowDemoLabel option (this is used for licensing).")]                
		public bool ShowDemoLabel
		{
			get { return showDemoLabel; }
			set 
			{ 
				if (DebugOn) 
					OdsTrace.Instance.WriteInfo("[AudiogramGraph] ShowDemoLabel set(): " + value);

				showDemoLabel = value;
		
				if (!showDemoLabel)
				{
					if(Shapes.Contains(demoLabel))
						Shapes.Remove(demoLabel);

					if(Shapes.Contains(demoPeriodLabel))
						Shapes.Remove(demoPeriodLabel);
				}

			}
		}

		/// <summary>
		/// The color passes through ValidateLicenseColor first, so the stored and shown color may
		/// be red rather than the value given.
		/// </summary>
		[Category("Layout"), Description ("Get or set the ForeColor of the Demo Period Label Label.")]
		public System.Drawing.Color DemoLabelColor
		{
			get { return demoLabelColor; }
			set 
			{ 
				if (DebugOn) 
					OdsTrace.Instance.WriteInfo("[AudiogramGraph] DemoLabelColor set(): " + value);

				demoLabelColor = ValidateLicenseColor(value);
				// Verify the Licence label exist
				if (demoLabel != null)
				{
					demoLabel.ForeColor = demoLabelColor;	
				}

			}
		}

		#endregion properties

		#region methods for making tickmarks

		/// <summary>
		/// Number of octaves that frequency lies above baseFrequency, as log2(frequency /
		/// baseFrequency); for example, 4000 over 125 gives 5.
		/// </summary>
		private static float Frequency2Octave(int frequency, int baseFrequency)
		{
			return (float) Math.Log((float) frequency / (float) baseFrequency, 2);
		}

		private static int Octave2Frequency(int octave, int baseFrequency)
		{
			return (int) (baseFrequency * Math.Pow(2 , octave));
		}

		private void ChangeHzTickMarkLabels(TickMarkCollection tickmarks, int labelFrequency)
		{
			int cnt = 0;
			
			if (tickMarksCurrent == tickMarksNormal)
			{
				tickMarksRef = tickMarksNormalRef;
			}
			else if (tickMarksCurrent == tickMarksZoomed)
			{
				tickMarksRef = tickMarksZoomedRef;
			}
			
			for (int i=0; i<tickmarks.Count; i++)
			{
				string labelText = tickMarksRef[i].Text;
				if (labelText != string.Empty)
				{
					if (cnt%(labelFrequency) == 0)
					{
						tickmarks[i].Text = labelText;
					}
					else
					{
						tickmarks[i].Text = string.Empty;
					}
					cnt++;
				}
			}
		}

		#endregion methods for making tickmarks
	}
}
